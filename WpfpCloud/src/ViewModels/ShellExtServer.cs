using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WpfpCloud.Helpers;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.Models;
using WpfpCloud.Views;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// The client's half of the context menu: the values the menu reads under
    /// HKCU\Software\briviTec, its requests on briviTecPipe (a 4-byte little-endian length, then
    /// UTF-8, each way, one request per connection) and the verbs it starts the client with
    /// (Verb|"path"|...), which a second client hands on over the same pipe.
    /// </summary>
    public static class ShellExtServer
    {
        private const string PipeName = "briviTecPipe";
        private const string Key = @"Software\briviTec";

        /// <summary>
        /// The command line split on '|', without quotes and blanks: the verb, then its paths.
        /// </summary>
        public static string[] Split(string commandLine)
        {
            return commandLine.Split('|').Select(a => a.Trim().Trim('"')).Where(a => a.Length > 0).ToArray();
        }

        /// <summary>
        /// Hands the command line to the client that already runs; false when none answers.
        /// </summary>
        public static bool HandOn(string commandLine)
        {
            using (var pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut))
            {
                try
                {
                    pipe.Connect(200);
                }
                catch (TimeoutException)
                {
                    return false;
                }
                Write(pipe, commandLine);
                Read(pipe);
                return true;
            }
        }

        /// <summary>
        /// Publishes the values the menu reads and serves the pipe on a background thread.
        /// </summary>
        public static void Start(string language)
        {
            RegistryHelper.SetRegistryCurrentUser(Key, "AppPath", Assembly.GetExecutingAssembly().Location);
            RegistryHelper.SetRegistryCurrentUser(Key, "ShellExt", "True");
            RegistryHelper.SetRegistryCurrentUser(Key, "lang", language);
            RegistryHelper.SetRegistryCurrentUser(Key, "Logged", NotifyIconViewModel.AppVM.LoggedInUser.ToString());
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Called on each engine status: publishes the mounted drive as SyncDrive (the unlink
        /// clears it), and marks the uploads Offline or Paused as the engine is.
        /// </summary>
        public static void OnStatus(string status)
        {
            AppViewModel app = NotifyIconViewModel.AppVM;
            string drive = app.SettingsVM.DrivePath?.Substring(0, 2);
            if (app.LoggedInUser && drive != null && RegistryHelper.ReadRegistryCurrentUser(Key, "SyncDrive") != drive)
            {
                RegistryHelper.SetRegistryCurrentUser(Key, "SyncDrive", drive);
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                UploadStatusEnum flags = app.UploudsVM.UploadStatus & ~(UploadStatusEnum.Offline | UploadStatusEnum.Paused);
                if (status == "Offline")
                {
                    flags |= UploadStatusEnum.Offline;
                }
                if (app.Status.Status == PStatusEnum.Paused)
                {
                    flags |= UploadStatusEnum.Paused;
                }
                app.UploudsVM.UploadStatus = flags;
            });
        }

        private static void Serve()
        {
            while (true)
            {
                using (var pipe = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances))
                {
                    pipe.WaitForConnection();
                    try
                    {
                        Write(pipe, Answer(Read(pipe)));
                        pipe.WaitForPipeDrain();
                    }
                    catch (Exception ex)
                    {
                        NotifyIconViewModel.log.Error("briviTecPipe " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// The menu's questions are answered here. Everything else runs on the UI thread after the
        /// answer, which the menu waits for and ignores.
        /// </summary>
        private static string Answer(string request)
        {
            string[] args = Split(request);
            switch (args.FirstOrDefault())
            {
                case "GetIsCrypto":
                    return GetIsCrypto(args[1]);
                case "CheckAnyCryptoItem":
                    return args.Skip(1).Any(IsInCrypto) ? "true" : "false";
                case "CheckExt":
                    // There is no document editing, so Edit document is not offered.
                    return "false";
                default:
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => Run(args)));
                    return "";
            }
        }

        /// <summary>
        /// "null" when the engine knows no such folder, "false" for a plain one; a crypto folder is
        /// "Locked", or "Unlocked" ("UnlockedV2" on a business account, whose crypto views are V2).
        /// </summary>
        private static string GetIsCrypto(string remotePath)
        {
            ulong folderId = SyncWrapper.Instance.GetFolderId(remotePath).Result;
            if (folderId == ulong.MaxValue)
            {
                return "null";
            }
            if (!SyncWrapper.Instance.GetIsEncryptedByFolderId(folderId).Result)
            {
                return "false";
            }
            if (!SyncWrapper.Instance.IsCryptoStarted())
            {
                return "Locked";
            }
            return NotifyIconViewModel.AppVM.UserCredentials.IsBusiness ? "UnlockedV2" : "Unlocked";
        }

        /// <summary>
        /// Whether the drive item (P:\a\b) lies in a crypto folder: the item's folder, a file's
        /// parent, is looked up by its remote path (/a/b).
        /// </summary>
        private static bool IsInCrypto(string drivePath)
        {
            string folder = Directory.Exists(drivePath) ? drivePath : Path.GetDirectoryName(drivePath);
            ulong folderId = SyncWrapper.Instance.GetFolderId(folder.Substring(2).Replace('\\', '/')).Result;
            return folderId != ulong.MaxValue && SyncWrapper.Instance.GetIsEncryptedByFolderId(folderId).Result;
        }

        private static async void Run(string[] args)
        {
            AppViewModel app = NotifyIconViewModel.AppVM;
            string[] paths = args.Skip(1).ToArray();
            switch (args.FirstOrDefault())
            {
                case "DownloadLink":
                    app.LinksVM.NewLink = new LinkModel { Paths = paths.ToList(), utf8Path = paths.Select(Encoding.UTF8.GetBytes).ToList() };
                    if (paths.Length == 1)
                    {
                        await app.LinksVM.HandleCMGenerateDownloadLinkCommand();
                    }
                    else
                    {
                        app.LinksVM.OpenGenerateDownloadLinkWindowCommand.Execute(null);
                    }
                    break;
                case "UploadLink":
                    app.LinksVM.NewLink = new LinkModel { Paths = paths.ToList() };
                    app.LinksVM.OpenGenerateUploadLinkWindowCommand.Execute(null);
                    break;
                case "LockCrypto":
                    app.CryptoVM.LockCommand.Execute(null);
                    break;
                case "UnlockCrypto":
                    app.CryptoVM.UnlockCommand.Execute(null);
                    break;
                case "ShareCryptoFolder":
                    app.CryptoShareVM.ShowCryptoShareWindow(await FolderShare(paths[0]), 0);
                    break;
                case "Upload":
                    Upload(paths);
                    break;
                case "AddSync":
                case "AddRemoteSync":
                    // As at start; logged out, the syncs are suggested after the login.
                    if (app.LoggedInUser)
                    {
                        app.AddMultiSyncVM.AddMultiSyncCommand(args);
                        app.HandleChangeViewModelCommand(app.AddMultiSyncVM);
                    }
                    else
                    {
                        App.startArgs = args;
                    }
                    WindowHelper.Instance.ShowMainWindow();
                    break;
                case "AddBackUp":
                    foreach (string path in paths)
                    {
                        new BackUpsViewModel { LocalFolderPath = path }.SaveBackUpCommand.Execute(null);
                    }
                    break;
                case "RemoveSync":
                case "RemoveRemoteSync":
                    bool remote = args[0] == "RemoveRemoteSync";
                    foreach (SyncDataModel sync in SyncViewModel.SyncCollection.Where(s => paths.Contains(remote ? s.RemoteFolderPath : s.LocalFolderPath)).ToList())
                    {
                        SyncWrapper.Instance.DeleteSync(sync.SyncId);
                    }
                    app.SyncVM.LoadSyncCollection();
                    break;
                case "AddShare":
                    app.SharesVM.HandleOpenInviteWindowCommand(await FolderShare(paths[0]));
                    break;
                case "CopyRequest":
                case null:
                    // A plain second start shows the main window too.
                    WindowHelper.Instance.ShowMainWindow();
                    break;
            }
        }

        /// <summary>
        /// The user's share of the remote folder, or a new one named after the folder.
        /// </summary>
        private static async Task<MyShareModel> FolderShare(string remotePath)
        {
            ulong folderId = await SyncWrapper.Instance.GetFolderId(remotePath);
            return NotifyIconViewModel.AppVM.SharesVM.MySharesCompositeCollection.FirstOrDefault(f => f.FolderId == folderId)
                ?? new MyShareModel { FolderId = folderId, ShareName = SyncWrapper.Instance.GetFolderName(remotePath, "/") };
        }

        /// <summary>
        /// Uploads the local items into the remote folder picked in the remote folder picker, which
        /// writes the sync tab's NewSync (kept aside meanwhile), and shows the uploads tab while
        /// UploadStatus follows the work.
        /// </summary>
        private static async void Upload(string[] paths)
        {
            AppViewModel app = NotifyIconViewModel.AppVM;
            SyncDataModel form = app.SyncVM.NewSync;
            app.SyncVM.NewSync = new SyncDataModel();
            app.SyncVM.LoadRemoteFolderTree();
            WindowHelper.Instance.ShowMainWindow();
            WindowHelper.Instance.ShowDialog(new RemotePickerWindow { DataContext = app.SyncVM }, Application.Current.MainWindow);
            string remoteFolder = app.SyncVM.NewSync.RemoteFolderPath;
            app.SyncVM.NewSync = form;
            if (string.IsNullOrEmpty(remoteFolder))
            {
                return;
            }
            app.SyncVM.SelectedTab = 9;
            UploadsViewModel uploads = app.UploudsVM;
            uploads.UploadStatus = uploads.UploadStatus & ~(UploadStatusEnum.Finished | UploadStatusEnum.Error) | UploadStatusEnum.Running;
            bool uploaded = true;
            foreach (string path in paths)
            {
                uploaded &= await SyncWrapper.Instance.Upload(path, remoteFolder);
            }
            uploads.UploadStatus = uploads.UploadStatus & ~UploadStatusEnum.Running | (uploaded ? UploadStatusEnum.Finished : UploadStatusEnum.Error);
        }

        private static string Read(Stream pipe)
        {
            return Encoding.UTF8.GetString(ReadFully(pipe, BitConverter.ToInt32(ReadFully(pipe, 4), 0)));
        }

        private static byte[] ReadFully(Stream pipe, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = pipe.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return buffer;
        }

        private static void Write(Stream pipe, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            pipe.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            pipe.Write(bytes, 0, bytes.Length);
            pipe.Flush();
        }
    }
}
