/*
 * Static helpers that open URLs, open Explorer or start a given process, logging any exception
 * through NotifyIconViewModel.log instead of rethrowing it. OpenUrlInDefaultBrowser first awaits
 * the location_id integer setting, appends it to the URL and passes the result to
 * OpenUrlInDefaultBrowserNoLID, which opens it through the shell.
 */
using System;
using System.Diagnostics;

namespace WpfpCloud.ViewModels
{
    public class ProcessStartHelper
    {
        async static public void OpenUrlInDefaultBrowser(string url)
        {
            var locationid = await SyncWrapper.Instance.GetIntSettings("location_id");
            // The value is appended after a literal ampersand, so url should already carry a query
            // string: "x?a=1" with id 5 becomes "x?a=1&locationid=5".
            OpenUrlInDefaultBrowserNoLID(url + "&locationid=" + locationid);
        }
        static public void OpenUrlInDefaultBrowserNoLID(string url)
        {
            try
            {
                // UseShellExecute lets the shell choose the default handler for the URL, and
                // ErrorDialog shows a Windows error dialog if the launch fails.
                Process.Start(new ProcessStartInfo(url)
                {
                    UseShellExecute = true,
                    ErrorDialog = true
                });
            }
            catch (Exception ex)
            {
                NotifyIconViewModel.log.Error("Exception inOpenUrlInDefaultBrowserNoLID");
                NotifyIconViewModel.log.Error(ex.Message);
                NotifyIconViewModel.log.Error(ex.StackTrace);
            }
        }
        static public void OpenFileLocation(string filePath)
        {
            try
            {
                NotifyIconViewModel.log.Debug("Open file location:" + filePath);
                // The quotes make Explorer treat a path that contains spaces as one argument.
                Process.Start(new ProcessStartInfo("explorer.exe", "\"" + filePath + "\"")
                {
                    CreateNoWindow = true
                });
            }
            catch (Exception ex)
            {
                NotifyIconViewModel.log.Error("Exception OpenFileLocation");
                NotifyIconViewModel.log.Error(ex.Message);
                NotifyIconViewModel.log.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts a ProcessStartInfo that the caller builds; any exception is logged and not
        /// rethrown.
        /// </summary>
        static public void ProcessStart(ProcessStartInfo processStartInfo)
        {
            try
            {
                Process.Start(processStartInfo);
            }
            catch (Exception ex)
            {
                NotifyIconViewModel.log.Error("Exception OpenFileLocation");
                NotifyIconViewModel.log.Error(ex.Message);
                NotifyIconViewModel.log.Error(ex.StackTrace);
            }
        }


    }
}
