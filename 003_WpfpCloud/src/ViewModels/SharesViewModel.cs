using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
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
        public static ObservableCollection<LinkModel> Links { get; } = new ObservableCollection<LinkModel>();
        public static ObservableCollection<LinkModel> RequestFiles { get; } = new ObservableCollection<LinkModel>();
        public static ObservableCollection<ContactsModel> Contacts { get; } = new ObservableCollection<ContactsModel>();

        public List<string> MyTeams { get; private set; } = new List<string>();
        public ObservableCollection<MyShareModel> MySharesCompositeCollection { get; } = new ObservableCollection<MyShareModel>();
        public ObservableCollection<BookmarksDataModel> Bookmarks { get; } = new ObservableCollection<BookmarksDataModel>();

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
        public async void LoadLinks()
        {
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
                });
            }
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
        /// Opens the settings of the link or file request with this id.
        /// </summary>
        public void HandleOpenRequestFileCommand(ulong linkId)
        {
            var link = Links.Concat(RequestFiles).FirstOrDefault(l => l.LinkId == linkId);
            if (link == null)
            {
                return;
            }
            SelectedLink = link;
            ShowOwned(new LinkSettingsWindow { DataContext = this });
        }

        /// <summary>
        /// Opens the permissions of the share with this id; the window's DataContext is that share.
        /// </summary>
        public void HandleOpenEditWindowCommand(ulong shareId)
        {
            var share = MySharesCompositeCollection.SelectMany(s => s.Shares).FirstOrDefault(s => s.ShareId == shareId);
            if (share == null)
            {
                return;
            }
            ShowOwned(new EditPermissionsWindow { DataContext = share });
        }

        /// <summary>
        /// Opens the invite window for the folder of share, listing who has it already; NewShare
        /// is the invitation being prepared.
        /// </summary>
        public void HandleOpenInviteWindowCommand(MyShareModel share)
        {
            NewShare = new ShareDataModel { ShareName = share?.ShareName, FolderId = share?.FolderId ?? 0 };
            var window = new InviteWindow { DataContext = this };
            ((CollectionViewSource)window.Resources["MyItemsViewSource"]).Source = share?.Shares;
            ShowOwned(window);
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
        /// Copies the file request (upload link) of the share's folder, creating it when there is
        /// none yet.
        /// </summary>
        public async void HandleCopyUploadLinkCommand(MyShareModel share)
        {
            if (share == null)
            {
                return;
            }
            var linksVM = NotifyIconViewModel.AppVM.LinksVM;
            linksVM.NewLink = new LinkModel { Paths = new List<string> { await SyncWrapper.Instance.GetFolderPathByIdAsync(share.FolderId) } };
            linksVM.HandleCreateUploadLinkCommand(null);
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
