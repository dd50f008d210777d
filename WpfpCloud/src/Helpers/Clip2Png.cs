/*
 * Turns the clipboard image into a PNG in the temp folder and asks the sync library for a
 * screenshot link. On success the link goes on the clipboard with a tray balloon; on failure the
 * library's error is logged and shown.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Helpers
{
    public static class Clip2Png
    {
        /// <summary>
        /// Saves the clipboard image as a PNG file, uploads it as a screenshot and puts the public
        /// link on the clipboard.
        /// </summary>
        public static async void GetPng()
        {
            // With no image on the clipboard, nothing is written or uploaded.
            if (!Clipboard.ContainsImage())
            {
                return;
            }
            BitmapSource image = Clipboard.GetImage();
            // The name holds the local time as yyyy-MM-dd HH.mm.ss; dots stand where a time would
            // have colons, which file names cannot hold.
            string path = Path.Combine(Path.GetTempPath(), "Screenshot " + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + ".png");
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(stream);
            }

            StringBuilder link = new StringBuilder(1024);
            StringBuilder err = new StringBuilder(1024);
            ulong res = await SyncWrapper.Instance.ScreenshotPublicLink(path, link, err, 1024);
            // Success is judged by a filled link buffer, not by res.
            if (link.Length > 0)
            {
                Clipboard.SetDataObject(link.ToString());
                // Set before the balloon is shown.
                NotifyIconViewModel.balloontype = BalloonTypeEnum.CopyLink;
                // ShowBalloonTip takes a System.Drawing.Icon, so the tray icon resource is loaded
                // again in that form.
                var icon = new System.Drawing.Icon(Application.GetResourceStream(new Uri("pack://application:,,,/briviTec;component/Resources/icon-ultimateEmb.ico")).Stream);
                App.notifyIcon.ShowBalloonTip(SettingsViewModel.GetLanguageResource("Link copied to clipboard"), link.ToString(), icon, false);
            }
            else
            {
                NotifyIconViewModel.log.Error("Clip2Png " + res + " " + err);
                await MessageHelper.Instance.ShowError(SettingsViewModel.GetLanguageResource("Error"), err.ToString());
            }
        }
    }
}
