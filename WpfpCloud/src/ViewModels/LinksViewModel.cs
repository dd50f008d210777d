/*
 * View model behind the three link windows: preview download, generate download and upload (file
 * request). The open commands route through OpenLinkWindow, which reuses, replaces or creates a
 * window and makes this instance its DataContext. The generate and preview commands then create a
 * link through SyncWrapper or reuse a matching one from SharesViewModel, copy its Code to the
 * clipboard and show a tray balloon. Every cancel or successful close goes through
 * CloseLinkWindow, which resets NewLink. Callers must fill NewLink.Paths before opening the
 * download window, because OpenLinkWindow branches on its count.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using briviTec;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.Views;
using WpfpCloud.Views.Shares;

namespace WpfpCloud.ViewModels
{
    public class LinksViewModel : ViewModelBase, IPageViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region PROPERTIES

        /// <summary>
        /// Assigning here goes through the setter; newLink starts null, so the NewLink, HasError
        /// and CanGenerate notifications are raised once at construction.
        /// </summary>
        public LinksViewModel()
        {
            NewLink = new LinkModel();
        }

        public string Name
        {
            get { return "Links View Model"; }
        }

        private LinkModel newLink;

        /// <summary>
        /// The getter creates a model on demand, so reading NewLink never yields null; assigning
        /// null only makes the next read build a fresh LinkModel.
        /// </summary>
        public LinkModel NewLink
        {
            get
            {
                if (newLink == null)
                {
                    newLink = new LinkModel();
                }

                return newLink;
            }
            set
            {
                // Reference comparison: assigning the same instance again raises nothing. HasError
                // and CanGenerate are re-announced even though hasError itself is unchanged, so
                // bound views re-read them for the new model.
                if (value != newLink)
                {
                    newLink = value;
                    OnPropertyChanged("HasError");
                    OnPropertyChanged("NewLink");
                    OnPropertyChanged("CanGenerate");
                }
            }
        }

        private bool hasError;
        /// <summary>
        /// PrepareCurrentWindow sets this to true each time a link window is opened, so generation
        /// stays disabled until something bound to the window sets it back to false.
        /// </summary>
        public bool HasError
        {
            get
            {
                return hasError;
            }
            set
            {
                if (hasError != value)
                {
                    hasError = value;
                    OnPropertyChanged("HasError");
                    OnPropertyChanged("CanGenerate");
                }
            }
        }

        /// <summary>
        /// Has no backing field of its own; it is the inverse of hasError, which is why the
        /// HasError and NewLink setters both raise its notification.
        /// </summary>
        public bool CanGenerate
        {
            get
            {
                return !hasError;
            }
        }

        #endregion PROPERTIES

        #region COMMANDS

        #region SHOW LINK WINDOWS COMMANDS

        private ICommand openPreviewDownloadLinkWindowCommand;

        /// <summary>
        /// Each command is created on first read and cached, so every binding gets the same
        /// RelayCommand instance; the same pattern is used by all command properties below.
        /// </summary>
        public ICommand OpenPreviewDownloadLinkWindowCommand
        {
            get
            {
                if (openPreviewDownloadLinkWindowCommand == null)
                {
                    openPreviewDownloadLinkWindowCommand = new RelayCommand(HandleOpenPreviewDownloadLinkWindowCommand);
                }

                return openPreviewDownloadLinkWindowCommand;
            }
        }
        public void HandleOpenPreviewDownloadLinkWindowCommand(object parameter)
        {
            OpenLinkWindow(LinkWindowEnum.PREVIEW);
        }

        private ICommand openGenerateDownloadLinkWindowCommand;
        public ICommand OpenGenerateDownloadLinkWindowCommand
        {
            get
            {
                if (openGenerateDownloadLinkWindowCommand == null)
                {
                    openGenerateDownloadLinkWindowCommand = new RelayCommand(HandleOpenGenerateDownloadLinkWindowCommand);
                }

                return openGenerateDownloadLinkWindowCommand;
            }
        }
        public void HandleOpenGenerateDownloadLinkWindowCommand(object parameter)
        {
            OpenLinkWindow(LinkWindowEnum.DOWNLOAD);
        }

        private ICommand openGenerateUploadLinkWindowCommand;
        public ICommand OpenGenerateUploadLinkWindowCommand
        {
            get
            {
                if (openGenerateUploadLinkWindowCommand == null)
                {
                    openGenerateUploadLinkWindowCommand = new RelayCommand(HandleOpenGenerateUploadLinkWindowCommand);
                }

                return openGenerateUploadLinkWindowCommand;
            }
        }
        /// <summary>
        /// Records an analytics event through EventTrackerHelper before the upload window is
        /// opened; the other open handlers track nothing.
        /// </summary>
        public void HandleOpenGenerateUploadLinkWindowCommand(object parameter)
        {
            EventTrackerHelper.Instance.TrackEvent("File request initiated", "Preferences Button");
            OpenLinkWindow(LinkWindowEnum.UPLOAD);
        }

        #endregion

        #region LINK CANCEL COMMANDS
        private ICommand previewDownloadCancelCommand;

        public ICommand PreviewDownloadCancelCommand
        {
            get
            {
                if (previewDownloadCancelCommand == null)
                {
                    previewDownloadCancelCommand = new RelayCommand(HandlePreviewDownloadCancelCommand);
                }

                return previewDownloadCancelCommand;
            }
        }
        /// <summary>
        /// The parameter is expected to be the window itself; CloseLinkWindow casts it, and any
        /// other value only resets NewLink without closing anything.
        /// </summary>
        public void HandlePreviewDownloadCancelCommand(object parameter)
        {
            CloseLinkWindow(parameter, LinkWindowEnum.PREVIEW);
        }

        private ICommand createDownloadLinkCancelCommand;
        public ICommand CreateDownloadLinkCancelCommand
        {
            get
            {
                if (createDownloadLinkCancelCommand == null)
                {
                    createDownloadLinkCancelCommand = new RelayCommand(HandleCreateDownloadLinkCancelCommand);
                }

                return createDownloadLinkCancelCommand;
            }
        }
        public void HandleCreateDownloadLinkCancelCommand(object parameter)
        {
            CloseLinkWindow(parameter, LinkWindowEnum.DOWNLOAD);
        }

        private ICommand createUploadLinkCancelCommand;
        public ICommand CreateUploadLinkCancelCommand
        {
            get
            {
                if (createUploadLinkCancelCommand == null)
                {
                    createUploadLinkCancelCommand = new RelayCommand(HandleCreateUploadLinkCancelCommand);
                }

                return createUploadLinkCancelCommand;
            }
        }
        public void HandleCreateUploadLinkCancelCommand(object parameter)
        {
            CloseLinkWindow(parameter, LinkWindowEnum.UPLOAD);
        }
        #endregion

        #region CREATE LINK COMMANDS

        private ICommand generateDownloadLinkCommand;
        public ICommand GenerateDownloadLinkCommand
        {
            get
            {
                if (generateDownloadLinkCommand == null)
                {
                    generateDownloadLinkCommand = new RelayCommand(HandleGenerateDownloadLinkCommand);
                }

                return generateDownloadLinkCommand;
            }
        }
        /// <summary>
        /// Async void because RelayCommand takes a void handler. Order matters: name check, then
        /// reuse of an existing code, then creation by path count. On success the link is copied,
        /// the window closed and LinkTutorial run.
        /// </summary>
        public async void HandleGenerateDownloadLinkCommand(object parameter)
        {
            var title = string.Empty;
            var description = string.Empty;

            // A blank or whitespace-only name shows an error. The method returns only if the
            // dialog answers OK; for any other result it continues to the checks below.
            if (this.NewLink.Name.Trim().Length == 0)
            {
                title = SettingsViewModel.GetLanguageResource("Unable to Perform Operation");
                description = SettingsViewModel.GetLanguageResource("Link name cannot be empty");

                var result = await MessageHelper.Instance.ShowError(title, description);
                if (result == MessageBoxResult.OK)
                {
                    log.Warn("HandleGenerateDownloadLinkCommand link is null");
                    return;
                }
            }

            if (NewLink == null)
            {
                log.Error("New link is null");
                return;
            }
            // A Code longer than one character marks a link that already exists, so it is copied
            // and the window closed without asking SyncWrapper for a new one.
            if (NewLink.Code.Length > 1) //preview link only
            {
                //already created link
                CopyDownloadLinkToClipBoard(NewLink);
                CloseLinkWindow(parameter, LinkWindowEnum.DOWNLOAD);

                SyncWrapper.Instance.LinkTutorial(NewLink);
                return;
            }

            LinkModel link = null;
            // err collects error text from SyncWrapper. It is shown to the user when no link comes
            // back, and the same 1024 is passed along as its size.
            StringBuilder err = new StringBuilder(1024);
            if (NewLink.Paths == null)
            {
                log.Error("newlink paths is null");
                return;
            }
            // With several paths one tree link is created from NewLink.name and utf8Path, with a
            // null comment. With exactly one path an existing link for that folder is reused. With
            // zero paths link stays null and the error branch below runs.
            if (NewLink.Paths.Count > 1)
            {
                link = await SyncWrapper.Instance.CreatePublicLinkTree(NewLink.name, null, NewLink.utf8Path, err,
                    1024);
            }
            else if (NewLink.Paths.Count == 1)
            {
                var path = NewLink.Paths.FirstOrDefault();
                // Item1 of the returned tuple is the folder id. It is matched against Itemid in
                // SharesViewModel.Links, so a folder already shared gives back its existing link
                // instead of a duplicate.
                var id = await SyncWrapper.Instance.GetFsFolderByPath(Encoding.UTF8.GetBytes(path));
                link = SharesViewModel.Links.FirstOrDefault(l => l.Itemid == id.Item1);
                if (link == null)
                {
                    link = await SyncWrapper.Instance.CreatePublicLink(NewLink.Paths.FirstOrDefault(), err, 1024);
                }
            }

            // On failure the text in err is preferred. Only when err is empty is the generic
            // "Could not handle link" resource shown.
            if (link != null)
            {
                CopyDownloadLinkToClipBoard(link);
                CloseLinkWindow(parameter, LinkWindowEnum.DOWNLOAD);

                SyncWrapper.Instance.LinkTutorial(link);

            }
            else
            {
                title = SettingsViewModel.GetLanguageResource("Unable to Perform Operation");
                if (!string.IsNullOrEmpty(err.ToString()))
                {
                    description = err.ToString();
                }
                else
                {
                    description = SettingsViewModel.GetLanguageResource("Could not handle link");
                }

                var result = await MessageHelper.Instance.ShowError(title, description);
                if (result == MessageBoxResult.OK)
                {
                    log.Warn("HandleGenerateDownloadLinkCommand link is null");
                }
            }
        }

        /// <summary>
        /// Returns a Task so callers can await it, and takes no window parameter, so unlike
        /// HandleGenerateDownloadLinkCommand it closes no window and does not reset NewLink. It
        /// first requires a verified account.
        /// </summary>
        public async Task HandleCMGenerateDownloadLinkCommand()
        {
            var err = new StringBuilder(1024);

            string title = string.Empty;
            string description = string.Empty;
            if (!NotifyIconViewModel.AppVM.UserCredentials.IsVerified)
            {
                // The main window is brought up before the Yes/No box. Answering Yes runs
                // AppVM.VerifyCommand; either answer ends the method without creating a link.
                WindowHelper.Instance.ShowMainWindow();

                title = SettingsViewModel.GetLanguageResource("Account not verified");
                description = SettingsViewModel.GetLanguageResource("This functionality is available for verified accounts only");
                var question = SettingsViewModel.GetLanguageResource("Do you want to verify your account now");
                if (System.Windows.MessageBox.Show(description + Environment.NewLine + question, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    NotifyIconViewModel.AppVM.VerifyCommand.Execute(null);
                }
                return;
            }

            if (NewLink == null || NewLink.Paths == null)
            {
                log.Error("new link is null or has no paths");
                return;
            }

            LinkModel link;
            // Same split as HandleGenerateDownloadLinkCommand, except that the tree comment is an
            // empty string encoded to a zero-length byte array rather than null. Every count other
            // than more-than-one, including zero, takes the single-path branch.
            if (NewLink.Paths.Count > 1)
            {
                var comment = "";
                link = await SyncWrapper.Instance.CreatePublicLinkTree(NewLink.name, Encoding.UTF8.GetBytes(comment), NewLink.utf8Path, err, 1024);
                if (link != null)
                {
                    CopyDownloadLinkToClipBoard(link);
                    SyncWrapper.Instance.LinkTutorial(link);
                }
                else
                {
                    title = SettingsViewModel.GetLanguageResource("Unable to Perform Operation");
                    if (!string.IsNullOrEmpty(err.ToString()))
                    {
                        description = err.ToString();
                    }
                    else
                    {
                        description = SettingsViewModel.GetLanguageResource("Could not handle link");
                    }

                    var result = await MessageHelper.Instance.ShowError(title, description);
                    if (result == MessageBoxResult.OK)
                    {
                        log.Warn("HandleGenerateDownloadLinkCommand link is null");
                        return;
                    }
                }
            }
            else
            {
                // A folder that already has a link in SharesViewModel.Links is reused.
                // CreatePublicLink is called only when no match is found.
                var path = NewLink.Paths.FirstOrDefault();
                var id = await SyncWrapper.Instance.GetFsFolderByPath(Encoding.UTF8.GetBytes(path));
                link = SharesViewModel.Links.FirstOrDefault(l => l.Itemid == id.Item1);

                if (link == null)
                {
                    link = await SyncWrapper.Instance.CreatePublicLink(NewLink.Paths.FirstOrDefault(), err, 1024);
                }
                if (link != null)
                {
                    CopyDownloadLinkToClipBoard(link);
                    SyncWrapper.Instance.LinkTutorial(link);
                }
                else
                {
                    title = SettingsViewModel.GetLanguageResource("Unable to Perform Operation");
                    if (!string.IsNullOrEmpty(err.ToString()))
                    {
                        description = err.ToString();
                    }
                    else
                    {
                        description = SettingsViewModel.GetLanguageResource("Could not handle link");
                    }

                    var result = await MessageHelper.Instance.ShowError(title, description);
                    if (result == MessageBoxResult.OK)
                    {
                        log.Warn("HandleGenerateDownloadLinkCommand link is null");
                        return;
                    }
                }
            }
        }

        private ICommand createUploadLinkCommand;
        public ICommand CreateUploadLinkCommand
        {
            get
            {
                if (createUploadLinkCommand == null)
                {
                    createUploadLinkCommand = new RelayCommand(HandleCreateUploadLinkCommand);
                }

                return createUploadLinkCommand;
            }
        }
        /// <summary>
        /// Handles file requests using only the first path. An existing request for the same folder
        /// id in SharesViewModel.RequestFiles is copied as is. Otherwise CreateUploadLink is called
        /// with NewLink.comment. The window is left open in both cases.
        /// </summary>
        public async void HandleCreateUploadLinkCommand(object parameter)
        {
            if (NewLink == null || NewLink.Paths == null)
            {
                log.Error("newlink or paths is null");
                return;
            }

            StringBuilder err = new StringBuilder(1024);
            LinkModel link;
            var path = NewLink.Paths.FirstOrDefault();
            var id = await SyncWrapper.Instance.GetFsFolderByPath(Encoding.UTF8.GetBytes(path));
            link = SharesViewModel.RequestFiles.FirstOrDefault(l => l.Itemid == id.Item1);
            if (link == null)
            {
                link = await SyncWrapper.Instance.CreateUploadLink(NewLink.Paths.FirstOrDefault(), NewLink.comment, err, 1024);
                if (link != null)
                {
                    CopyToClipBoard(link);
                }
                else
                {
                    // Unlike the download handlers, err is shown directly with no fallback text,
                    // so the dialog body is whatever SyncWrapper wrote, possibly nothing.
                    var title = SettingsViewModel.GetLanguageResource("Unable to Perform Operation");
                    await MessageHelper.Instance.ShowError(title, err.ToString());
                    log.Warn("HandleCreateUploadLinkCommand link is null");
                    return;
                }
            }
            else
            {
                CopyToClipBoard(link);
            }
        }

        private ICommand previewDownloadCommand;
        public ICommand PreviewDownloadCommand
        {
            get
            {
                if (previewDownloadCommand == null)
                {
                    previewDownloadCommand = new RelayCommand(HandlePreviewDownloadCommand);
                }

                return previewDownloadCommand;
            }
        }
        /// <summary>
        /// Unlike the generate handler, this does not check the name and does not look for an
        /// existing link: a single path always goes to CreatePublicLink. The result goes through
        /// CopyToClipBoard, so the balloon uses the CopyLink type, and LinkTutorial is not run.
        /// </summary>
        public async void HandlePreviewDownloadCommand(object parameter)
        {
            if (NewLink == null)
            {
                log.Error("newlink");
                return;
            }
            // A Code longer than one character means the link already exists, so it is copied and
            // the preview window closed without another SyncWrapper call.
            if (NewLink.Code.Length > 1) //preview link only
            {
                //already created link
                CopyToClipBoard(NewLink);
                CloseLinkWindow(parameter, LinkWindowEnum.PREVIEW);
                return;
            }

            LinkModel link = null;
            StringBuilder err = new StringBuilder(1024);
            if (NewLink.Paths == null)
            {
                log.Error("newlink paths is null");
                return;
            }
            if (NewLink.Paths.Count > 1)
            {
                link = await SyncWrapper.Instance.CreatePublicLinkTree(NewLink.name, null, NewLink.utf8Path, err, 1024);
            }
            else if (NewLink.Paths.Count == 1)
            {
                link = await SyncWrapper.Instance.CreatePublicLink(NewLink.Paths.FirstOrDefault(), err, 1024);
            }
            var description = string.Empty;
            var title = string.Empty;

            if (link != null)
            {
                CopyToClipBoard(link);
                CloseLinkWindow(parameter, LinkWindowEnum.PREVIEW);
            }
            else
            {
                title = SettingsViewModel.GetLanguageResource("Unable to Perform Operation");
                if (!string.IsNullOrEmpty(err.ToString()))
                {
                    description = err.ToString();
                }
                else
                {
                    description = SettingsViewModel.GetLanguageResource("Could not handle link");
                }

                await MessageHelper.Instance.ShowError(title, description);
                log.Warn("HandleGenerateDownloadLinkCommand link is null");
            }
        }


        #endregion

        #endregion


        /// <summary>
        /// Scans the open windows and stops at the first link window of any kind. If that window is
        /// of the requested type it is kept and nothing new is shown. If it is of another type,
        /// ItemIsLinkWindow closes it and a fresh window of the requested type is created. Only
        /// that first link window is examined.
        /// </summary>
        public void OpenLinkWindow(LinkWindowEnum type)
        {
            var currentWindow = PrepareCurrentWindow();

            // Application.Current.Windows is read after PrepareCurrentWindow, so a main window
            // that PrepareCurrentWindow supplies is already in the collection being scanned.
            var appWindows = Application.Current.Windows;
            Window openWindow = null;
            if (appWindows == null)
            {
                log.Error("appWindows is null");
                return;
            }

            foreach (var item in appWindows)
            {
                if (ItemIsLinkWindow(ref openWindow, item, type))
                    break;
            }

            if (openWindow == null)
            {
                if(type == LinkWindowEnum.PREVIEW)
                {
                    openWindow = new PreviewDownloadLinkWindow();
                    ShowOwnedWindow(currentWindow, openWindow);
                }
                else if (type == LinkWindowEnum.DOWNLOAD)
                {
                    // The download case opens a window only for several paths. For one path with
                    // an existing Code (length above zero), the link is copied straight away and
                    // the tutorial run with no window. Example: Paths.Count 1 and Code "" leads to
                    // no window and no copy.
                    if (NewLink.Paths.Count > 1)
                    {
                        openWindow = new GenerateDownloadLinkWindow();
                        ShowOwnedWindow(currentWindow, openWindow);
                    }
                    else if (NewLink.Code.Length > 0)
                    {
                        CopyDownloadLinkToClipBoard(NewLink);
                        SyncWrapper.Instance.LinkTutorial(NewLink);
                    }
                }
                else if (type == LinkWindowEnum.UPLOAD)
                {
                    openWindow = new GenerateUploadLinkWindow();
                    ShowOwnedWindow(currentWindow, openWindow);
                }
            }
        }

        /// <summary>
        /// Makes the window a child of the main window so CenterOwner places it over that window.
        /// DataContext is set to this instance, so the window's bindings reach NewLink, HasError
        /// and the commands above.
        /// </summary>
        private void ShowOwnedWindow(Window currentWindow, Window ownedWindow)
        {
            if (ownedWindow == null)
            {
                log.Error("ownedWindow is null");
                return;
            }

            // NotifyIconViewModel.DummyWindow is relied on to supply a MainWindow before the Show
            // call below.
            if (Application.Current.MainWindow == null)
            {
                NotifyIconViewModel.DummyWindow();
            }

            System.Windows.Application.Current.MainWindow.Show();

            // Owner is set only when the new window is not the main window itself, since a window
            // cannot own itself.
            if (!ownedWindow.Equals(Application.Current.MainWindow))
            {
                ownedWindow.Owner = Application.Current.MainWindow;
            }

            ownedWindow.DataContext = this;
            ownedWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ownedWindow.Show();
            // Setting Topmost on and then off brings the new window in front of other applications
            // without leaving it always on top.
            ownedWindow.Topmost = true;
            ownedWindow.Topmost = false;
        }

        /// <summary>
        /// Besides making sure a MainWindow exists, this sets HasError to true, so CanGenerate is
        /// false for every newly opened link window.
        /// </summary>
        private Window PrepareCurrentWindow()
        {
            HasError = true;
            if (Application.Current.MainWindow == null)
            {
                NotifyIconViewModel.DummyWindow();
            }

            return Application.Current.MainWindow;
        }

        /// <summary>
        /// Returns true for any of the three link window types and false for every other window,
        /// leaving ownedWindow untouched in that case. A window of the requested type is handed
        /// back through ownedWindow. A window of another type is closed and ownedWindow set to
        /// null, so the caller creates a replacement.
        /// </summary>
        private static bool ItemIsLinkWindow(ref Window ownedWindow, object item, LinkWindowEnum type)
        {
            if (item is GenerateDownloadLinkWindow)
            {
                ownedWindow = item as GenerateDownloadLinkWindow;
                if (type != LinkWindowEnum.DOWNLOAD)
                {
                    ownedWindow.Close();
                    ownedWindow = null;
                }
                return true;
            }
            else if (item is GenerateUploadLinkWindow)
            {
                ownedWindow = item as GenerateUploadLinkWindow;
                if (type != LinkWindowEnum.UPLOAD)
                {
                    ownedWindow.Close();
                    ownedWindow = null;
                }
                return true;
            }
            else if (item is PreviewDownloadLinkWindow)
            {
                ownedWindow = item as PreviewDownloadLinkWindow;
                if (type != LinkWindowEnum.PREVIEW)
                {
                    ownedWindow.Close();
                    ownedWindow = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The parameter is cast to the window class matching type. A null parameter or a
        /// mismatched class leaves nothing closed. NewLink is replaced with an empty model in every
        /// case, which raises its change notifications and drops the paths and code of the finished
        /// link.
        /// </summary>
        private void CloseLinkWindow(object parameter, LinkWindowEnum type)
        {
            Window window;
            switch (type)
            {
                case LinkWindowEnum.UPLOAD: window = parameter as GenerateUploadLinkWindow; break;
                case LinkWindowEnum.DOWNLOAD:
                    window = parameter as GenerateDownloadLinkWindow;
                    break;
                case LinkWindowEnum.PREVIEW: window = parameter as PreviewDownloadLinkWindow; break;
                default: window = null; break;
            }

            if (window != null)
            {
                window.Close();
            }

            NewLink = new LinkModel();
        }

        /// <summary>
        /// Both branches put the same Code on the clipboard; Isupload changes only the balloon
        /// text. The balloon type is stored in the static NotifyIconViewModel.balloontype before
        /// the balloon is shown. The link is also made SharesVM.SelectedLink when it is not already
        /// selected.
        /// </summary>
        public static void CopyToClipBoard(LinkModel link)
        {
            if(link != null)
            {
                var title = string.Empty;
                var description = string.Empty;

                if (link.Isupload)
                {
                    Clipboard.SetDataObject(link.Code);
                    description = SettingsViewModel.GetLanguageResource("File request created");
                }
                else
                {
                    Clipboard.SetDataObject(link.Code);
                    description = SettingsViewModel.GetLanguageResource("Shared link created");
                }
                var ni = App.notifyIcon;
                NotifyIconViewModel.balloontype = BalloonTypeEnum.CopyLink;
                // The icon is built from the embedded pack resource at 42 by 42 pixels each time a
                // balloon is shown.
                var icon = new System.Drawing.Icon(Application.GetResourceStream(new Uri("pack://application:,,,/briviTec;component/Resources/icon-ultimateEmb.ico")).Stream, 42, 42);
                title = SettingsViewModel.GetLanguageResource("Link copied to clipboard");
                if (NotifyIconViewModel.AppVM.SharesVM.SelectedLink != link)
                {
                    NotifyIconViewModel.AppVM.SharesVM.SelectedLink = link;
                }
                ni.ShowBalloonTip(description, title, icon, true);
            }
            else
            {
                log.Warn("link is null");
            }
               
        }

        /// <summary>
        /// Same sequence as CopyToClipBoard, with no upload branch. It sets balloontype to
        /// OpenLinkSettings, and the balloon title asks the user to click to open the link
        /// settings.
        /// </summary>
        public static void CopyDownloadLinkToClipBoard(LinkModel link)
        {
            if (link != null)
            {
                var title = string.Empty;
                var description = string.Empty;

                Clipboard.SetDataObject(link.Code);
                description = SettingsViewModel.GetLanguageResource("Link created and copied to clipboard");
                var ni = App.notifyIcon;
                NotifyIconViewModel.balloontype = BalloonTypeEnum.OpenLinkSettings;
                var icon = new System.Drawing.Icon(Application.GetResourceStream(new Uri("pack://application:,,,/briviTec;component/Resources/icon-ultimateEmb.ico")).Stream, 42, 42);
                title = SettingsViewModel.GetLanguageResource("Click here to open the link settings");
                if (NotifyIconViewModel.AppVM.SharesVM.SelectedLink != link)
                {
                    NotifyIconViewModel.AppVM.SharesVM.SelectedLink = link;
                }
                ni.ShowBalloonTip(description, title, icon, true);
            }
            else
            {
                log.Warn("link is null");
            }
        }

        /// <summary>
        /// Loads the same embedded icon as the clipboard methods, but at a size the caller chooses;
        /// the resource stream is disposed when the using block ends.
        /// </summary>
        public static System.Drawing.Icon GetIconFromEmbeddedResource(System.Drawing.Size size)
        {
            using (var iconStream = Application.GetResourceStream(new Uri("pack://application:,,,/briviTec;component/Resources/icon-ultimateEmb.ico")).Stream)
            {
                return new System.Drawing.Icon(iconStream, size);
            }
        }
    }
}
