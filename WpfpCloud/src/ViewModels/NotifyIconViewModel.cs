using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WpfpCloud.Common;
using WpfpCloud.Helpers;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.Models;
using WpfpCloud.Views;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// View model of the tray icon; owns the application view model.
    /// </summary>
    public class NotifyIconViewModel
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(NotifyIconViewModel));
        public static BalloonTypeEnum balloontype;
        public static bool isUnlinking;

        public static AppViewModel AppVM { get; private set; }

        public NotifyIconViewModel()
        {
            AppVM = new AppViewModel();
            App.notifyIcon.TrayBalloonTipClicked += OnBalloonTipClicked;
        }

        /// <summary>
        /// A link balloon opens the links tab, or the link settings of the selected link.
        /// </summary>
        private void OnBalloonTipClicked(object sender, RoutedEventArgs e)
        {
            if (!AppVM.LoggedInUser)
            {
                return;
            }
            AppVM.HandleChangeViewModelCommand(AppVM.SyncVM);
            WindowHelper.Instance.ShowMainWindow();
            if (balloontype == BalloonTypeEnum.OpenLinkSettings)
            {
                WindowHelper.Instance.ShowWindow(new LinkSettingsWindow(), Application.Current.MainWindow);
            }
            else
            {
                AppVM.SyncVM.SelectedTab = 22;
            }
        }

        /// <summary>
        /// Shows the localized text for the code, else the message (and extra) itself.
        /// </summary>
        public static void ShowError(string message, int code, string extra)
        {
            log.Error(message + " " + code + " " + extra);
            MessageHelper.Instance.HandleError(code, string.IsNullOrEmpty(extra) ? message : message + " " + extra);
        }

        /// <summary>
        /// Returns the result unchanged; a bad login moves to the login page, any other error is
        /// shown.
        /// </summary>
        public static Task<int> CheckBadLoginToken(int result, string err)
        {
            switch (result)
            {
                case 0:
                    break;
                case 1000:
                case 2000:
                    HandleBadLogin("Bad login data");
                    break;
                case 2064:
                    HandleBadLogin("Expired token");
                    break;
                default:
                    MessageHelper.Instance.HandleError(result, err);
                    break;
            }
            return Task.FromResult(result);
        }

        public static Task<int> CheckBadLoginToken(string result, string err)
        {
            int res;
            int.TryParse(result, out res);
            return CheckBadLoginToken(res, err);
        }

        public static void HandleBadLogin(string reason)
        {
            log.Warn("HandleBadLogin " + reason);
            MoveToLogin();
            AppVM.LoginVM.Message = reason;
        }

        public static void MoveToLogin()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                AppVM.LoggedInUser = false;
                AppVM.HandleChangeViewModelCommand(AppVM.LoginVM);
                WindowHelper.Instance.ShowMainWindow();
            });
        }

        /// <summary>
        /// An invisible window as MainWindow, to own dialogs while the main window is closed.
        /// </summary>
        public static void DummyWindow()
        {
            Application.Current.MainWindow = new Window()
            {
                Width = 0,
                Height = 0,
                WindowStyle = WindowStyle.None,
                ShowInTaskbar = false,
                ShowActivated = false
            };
        }

        public static ShareRights CheckPermissionsForShareRequest(ShareDataModel share, string direction)
        {
            if (share.CanManage)
            {
                return ShareRights.Manage;
            }
            if (share.CanCreate || share.CanModify || share.CanDelete || share.CanEdit)
            {
                return ShareRights.Edit;
            }
            return ShareRights.Read;
        }

        /// <summary>
        /// The rights of the entry sent to ("to") or from the user, else of the first entry.
        /// </summary>
        public static ShareRights CheckPermissionsForShareRequest(MyShareModel share, string direction)
        {
            string user = AppVM.UserCredentials.Email;
            ShareDataModel entry = share.Shares.FirstOrDefault(s => (direction == "to" ? s.ToEmail : s.FromEmail) == user) ?? share.Shares.FirstOrDefault();
            return entry == null ? ShareRights.Read : CheckPermissionsForShareRequest(entry, direction);
        }

        /// <summary>
        /// Opens the folder in the web file manager.
        /// </summary>
        public static async Task OpenFolderInMypCloud(ulong folderId)
        {
            long locationId = await SyncWrapper.Instance.GetIntSettings("location_id");
            ProcessStartHelper.OpenUrlInDefaultBrowserNoLID("https://my.storagevendor.example/#page=filemanager&folder=" + folderId + "&authtoken=" + AppVM.UserCredentials.Auth + "&locationid=" + locationId);
        }

        /// <summary>
        /// Builds the tray menu with the texts of the current language.
        /// </summary>
        public void UpdateMenu()
        {
            MenuItem open = new MenuItem() { Header = SettingsViewModel.GetLanguageResource("Open") };
            open.Click += (sender, e) => WindowHelper.Instance.ShowMainWindow();
            MenuItem exit = new MenuItem() { Header = SettingsViewModel.GetLanguageResource("Exit") };
            exit.Click += (sender, e) => Application.Current.Shutdown();
            // The first upload asks, through ScreenshotsPopup, to turn screenshot uploads on.
            MenuItem screenshot = new MenuItem() { Header = SettingsViewModel.GetLanguageResource("Upload screenshot") };
            screenshot.Click += (sender, e) =>
            {
                if (SyncWrapper.Instance.GetBoolValue("upscreens"))
                {
                    Clip2Png.GetPng();
                }
                else
                {
                    WindowHelper.Instance.ShowWindowHelper(new ScreenshotsPopup(), Application.Current.MainWindow);
                }
            };
            // Pause while the engine runs, Resume while it is Paused or Stopped; the header and
            // icon follow the status.
            MenuItem playPause = new MenuItem();
            StatusToPlayPauseConverter converter = new StatusToPlayPauseConverter();
            playPause.SetBinding(MenuItem.HeaderProperty, new Binding("Status") { Source = AppVM.Status, Converter = converter, ConverterParameter = "ToText" });
            playPause.SetBinding(MenuItem.IconProperty, new Binding("Status") { Source = AppVM.Status, Converter = converter, ConverterParameter = "ToIcon" });
            playPause.Click += (sender, e) =>
            {
                if (AppVM.Status.Status == PStatusEnum.Paused || AppVM.Status.Status == PStatusEnum.Stopped)
                {
                    SyncWrapper.Instance.Resume();
                }
                else
                {
                    SyncWrapper.Instance.Pause();
                }
            };
            ContextMenu menu = new ContextMenu();
            menu.Items.Add(open);
            menu.Items.Add(playPause);
            menu.Items.Add(screenshot);
            menu.Items.Add(exit);
            App.notifyIcon.ContextMenu = menu;
        }
    }
}
