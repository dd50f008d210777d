using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.Models;
using WpfpCloud.Views;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// The shares screens: the user's links and file requests, the pinned links, the contacts and
    /// teams, and the user's own shares grouped per folder.
    /// </summary>
    public class SharesViewModel : ViewModelBase
    {
        public SharesViewModel()
        {
            SendInvitationCommand = new RelayCommand(HandleSendInvitationCommand);
            SaveSharePermissionsCommand = new RelayCommand(HandleSaveSharePermissionsCommand);
            OpenLinkExpireSettingsCommand = new RelayCommand(HandleOpenLinkExpireSettingsCommand);
            OpenLinkPasswordSettingsCommand = new RelayCommand(HandleOpenLinkPasswordSettingsCommand);
            SaveLinkExpireCommand = new RelayCommand(HandleSaveLinkExpireCommand);
            SaveLinkPasswordCommand = new RelayCommand(HandleSaveLinkPasswordCommand);
            AddLinkUsersCommand = new RelayCommand(HandleAddLinkUsersCommand);
            RemoveLinkUserCommand = new RelayCommand(HandleRemoveLinkUserCommand);
        }

        public ICommand SendInvitationCommand { get; }
        public ICommand SaveSharePermissionsCommand { get; }
        public ICommand OpenLinkExpireSettingsCommand { get; }
        public ICommand OpenLinkPasswordSettingsCommand { get; }
        public ICommand SaveLinkExpireCommand { get; }
        public ICommand SaveLinkPasswordCommand { get; }
        public ICommand AddLinkUsersCommand { get; }
        public ICommand RemoveLinkUserCommand { get; }

        public static ObservableCollection<LinkModel> Links { get; } = new ObservableCollection<LinkModel>();
        public static ObservableCollection<LinkModel> RequestFiles { get; } = new ObservableCollection<LinkModel>();
        public static ObservableCollection<ContactsModel> Contacts { get; } = new ObservableCollection<ContactsModel>();

        public List<string> MyTeams { get; private set; } = new List<string>();
        public ObservableCollection<MyShareModel> MySharesCompositeCollection { get; } = new ObservableCollection<MyShareModel>();
        public ObservableCollection<BookmarksDataModel> Bookmarks { get; } = new ObservableCollection<BookmarksDataModel>();

        private bool isLoading;
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                if (isLoading != value)
                {
                    isLoading = value;
                    OnPropertyChanged("IsLoading");
                }
            }
        }

        /// <summary>
        /// The folder the invite window was opened for; NewShare is replaced when its permissions
        /// change and keeps only the name.
        /// </summary>
        private ulong inviteFolderId;

        private ShareDataModel newShare = new ShareDataModel();
        public ShareDataModel NewShare
        {
            get { return newShare; }
            set
            {
                if (newShare != value)
                {
                    newShare = value;
                    OnPropertyChanged("NewShare");
                }
            }
        }

        private LinkModel selectedLink;
        public LinkModel SelectedLink
        {
            get { return selectedLink; }
            set
            {
                if (selectedLink != value)
                {
                    selectedLink = value;
                    OnPropertyChanged("SelectedLink");
                }
            }
        }

        /// <summary>
        /// For changes made inside SelectedLink, so bindings on it read the link again.
        /// </summary>
        public void RaiseSelectedLinkChanged()
        {
            OnPropertyChanged("SelectedLink");
        }

        /// <summary>
        /// Reads the links from the library into Links (download links) and RequestFiles (upload
        /// links), then the contacts, teams and shares, since each share carries its folder's
        /// download link.
        /// </summary>
        public async Task LoadLinks()
        {
            IsLoading = true;
            var links = await SyncWrapper.Instance.GetLinks();
            Links.Clear();
            RequestFiles.Clear();
            foreach (var link in links)
            {
                (link.Isupload ? RequestFiles : Links).Add(link);
            }

            var contacts = await SyncWrapper.Instance.GetContacts();
            Contacts.Clear();
            foreach (var contact in contacts)
            {
                Contacts.Add(contact);
            }
            MyTeams = await SyncWrapper.Instance.GetMyTeams();

            var shares = await SyncWrapper.Instance.GetShares(0);
            MySharesCompositeCollection.Clear();
            foreach (var folder in shares.GroupBy(s => s.FolderId))
            {
                foreach (var request in folder.Where(s => s.IsRequest))
                {
                    request.FromEmail = NotifyIconViewModel.AppVM.UserCredentials.Email;
                }
                MySharesCompositeCollection.Add(new MyShareModel
                {
                    FolderId = folder.Key,
                    ShareName = folder.First().ShareName,
                    ShareType = await SyncWrapper.Instance.GetIsEncryptedByFolderId(folder.Key) ? MySharesTypeEnum.CRYPTO_SHARE : MySharesTypeEnum.REGULAR_SHARE,
                    Shares = folder.ToList(),
                    DownloadLink = Links.FirstOrDefault(l => l.Itemid == folder.Key)
                        ?? new LinkModel { Name = folder.First().ShareName, Paths = new List<string> { await SyncWrapper.Instance.GetFolderPathByIdAsync(folder.Key) } }
                });
            }
            IsLoading = false;
        }

        public async void LoadBookmarks()
        {
            var bookmarks = await SyncWrapper.Instance.GetBookmarks();
            Bookmarks.Clear();
            foreach (var bookmark in bookmarks)
            {
                Bookmarks.Add(bookmark);
            }
        }

        /// <summary>
        /// Opens the settings of the link or file request with this id, and reads who may upload to
        /// it.
        /// </summary>
        public async void HandleOpenRequestFileCommand(ulong linkId)
        {
            var link = Links.Concat(RequestFiles).FirstOrDefault(l => l.LinkId == linkId);
            if (link == null)
            {
                return;
            }
            SelectedLink = link;
            ShowOwned(new LinkSettingsWindow { DataContext = this });
            link.Users = new ObservableCollection<RecieverModel>(await SyncWrapper.Instance.GetLinkUsers(linkId));
        }

        /// <summary>
        /// Opens the permissions of the share with this id; the window's DataContext is that share.
        /// A crypto share opens on the manage tab of its CryptoShareWindow.
        /// </summary>
        public void HandleOpenEditWindowCommand(ulong shareId)
        {
            var folder = MySharesCompositeCollection.FirstOrDefault(f => f.Shares.Any(s => s.ShareId == shareId));
            if (folder == null)
            {
                return;
            }
            if (folder.ShareType == MySharesTypeEnum.CRYPTO_SHARE)
            {
                NotifyIconViewModel.AppVM.CryptoShareVM.ShowCryptoShareWindow(folder, 1);
                return;
            }
            ShowOwned(new EditPermissionsWindow { DataContext = folder.Shares.First(s => s.ShareId == shareId) });
        }

        /// <summary>
        /// Sends the permissions set in the EditPermissionsWindow (the parameter) and closes it.
        /// </summary>
        public async void HandleSaveSharePermissionsCommand(object parameter)
        {
            var window = parameter as Window;
            var err = new StringBuilder(1024);
            string res = await SyncWrapper.Instance.ModifyShare(window.DataContext as ShareDataModel, err, 1024);
            if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0)
            {
                return;
            }
            window.Close();
        }

        /// <summary>
        /// Opens the invite window for the folder of share, listing who has it already; NewShare
        /// is the invitation being prepared.
        /// </summary>
        public void HandleOpenInviteWindowCommand(MyShareModel share)
        {
            if (share?.ShareType == MySharesTypeEnum.CRYPTO_SHARE)
            {
                NotifyIconViewModel.AppVM.CryptoShareVM.ShowCryptoShareWindow(share, 0);
                return;
            }
            inviteFolderId = share?.FolderId ?? 0;
            NewShare = new ShareDataModel { ShareName = share?.ShareName, FolderId = share?.FolderId ?? 0 };
            var window = new InviteWindow { DataContext = this };
            ((CollectionViewSource)window.Resources["MyItemsViewSource"]).Source = share?.Shares;
            ShowOwned(window);
        }

        /// <summary>
        /// Shares the folder with each address typed in the InviteWindow (the parameter), with its
        /// text box as message and NewShare's permissions, then closes it and reloads the shares.
        /// </summary>
        public async void HandleSendInvitationCommand(object parameter)
        {
            var window = parameter as InviteWindow;
            NewShare.FolderId = inviteFolderId;
            NewShare.Message = window.txtUserEntry2.Text;
            foreach (var mail in window.ProjectsControl.Tokens.ToList())
            {
                var err = new StringBuilder(1024);
                int res = await SyncWrapper.Instance.ShareFolder(NewShare, mail, err, 1024);
                if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0)
                {
                    return;
                }
            }
            window.Close();
            LoadLinks();
        }

        /// <summary>
        /// Copies the download link of the share's folder, creating it when there is none yet.
        /// </summary>
        public async void HandleCopyDownloadLinkCommand(MyShareModel share)
        {
            if (share == null)
            {
                return;
            }
            var linksVM = NotifyIconViewModel.AppVM.LinksVM;
            linksVM.NewLink = new LinkModel { Paths = new List<string> { await SyncWrapper.Instance.GetFolderPathByIdAsync(share.FolderId) } };
            await linksVM.HandleCMGenerateDownloadLinkCommand();
            LoadLinks();
        }

        /// <summary>
        /// Opens GenerateUploadLinkWindow for the file request (upload link) of the share's folder:
        /// its Generate copies the folder's request, creating it with the comment typed when there
        /// is none yet. Generate waits for a comment.
        /// </summary>
        public async void HandleCopyUploadLinkCommand(MyShareModel share)
        {
            if (share == null)
            {
                return;
            }
            var linksVM = NotifyIconViewModel.AppVM.LinksVM;
            linksVM.NewLink = new LinkModel { Paths = new List<string> { await SyncWrapper.Instance.GetFolderPathByIdAsync(share.FolderId) } };
            linksVM.HasError = true;
            ShowOwned(new GenerateUploadLinkWindow());
        }

        public void HandleOpenLinkExpireSettingsCommand(object parameter)
        {
            WindowHelper.Instance.ShowDialog(new LinkExpireSettingsWindow { DataContext = this }, parameter as Window);
        }

        public void HandleOpenLinkPasswordSettingsCommand(object parameter)
        {
            WindowHelper.Instance.ShowDialog(new LinkPasswordSettingsWindow { DataContext = this }, parameter as Window);
        }

        /// <summary>
        /// Sends SelectedLink's expiry (none when null) and closes the window (the parameter).
        /// </summary>
        public async void HandleSaveLinkExpireCommand(object parameter)
        {
            var err = new StringBuilder(1024);
            int res = await SyncWrapper.Instance.ChangeLinkExpire(SelectedLink.LinkId, SelectedLink.Expire, err, 1024);
            if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0)
            {
                return;
            }
            (parameter as Window).Close();
        }

        /// <summary>
        /// Sends the password typed in the LinkPasswordSettingsWindow (the parameter), or removes
        /// it when the box is unchecked, and closes the window.
        /// </summary>
        public async void HandleSaveLinkPasswordCommand(object parameter)
        {
            var window = parameter as LinkPasswordSettingsWindow;
            string password = window.cb.IsChecked == true ? window.pb.Password : string.Empty;
            var err = new StringBuilder(1024);
            int res = await SyncWrapper.Instance.ChangeLinkPassword(SelectedLink.LinkId, password, err, 1024);
            if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0)
            {
                return;
            }
            SelectedLink.HasPassword = password.Length > 0;
            window.Close();
        }

        /// <summary>
        /// Lets each address typed in the LinkUploadSettingsWindow (the parameter) upload to
        /// SelectedLink, then reads the list again.
        /// </summary>
        public async void HandleAddLinkUsersCommand(object parameter)
        {
            var window = parameter as LinkUploadSettingsWindow;
            foreach (var mail in window.ProjectsControl.Tokens.ToList())
            {
                var err = new StringBuilder(1024);
                int res = await SyncWrapper.Instance.AddLinkUser(SelectedLink.LinkId, mail, err, 1024);
                if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0)
                {
                    break;
                }
            }
            SelectedLink.Users = new ObservableCollection<RecieverModel>(await SyncWrapper.Instance.GetLinkUsers(SelectedLink.LinkId));
        }

        public async void HandleRemoveLinkUserCommand(object parameter)
        {
            var user = parameter as RecieverModel;
            var err = new StringBuilder(1024);
            int res = await SyncWrapper.Instance.RemoveLinkUser(SelectedLink.LinkId, user.Id, err, 1024);
            if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0)
            {
                return;
            }
            SelectedLink.Users.Remove(user);
        }

        private static void ShowOwned(Window window)
        {
            if (Application.Current.MainWindow == null)
            {
                NotifyIconViewModel.DummyWindow();
            }
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Show();
        }
    }
}
