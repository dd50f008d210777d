/*
 * Backs the crypto share window and the prompt that unlocks encrypted folders. Shares mirrors the
 * share list of the folder in NewShare. ShowCryptoShareWindow fills it from a MyShareModel, the
 * invite path rebuilds it after a reload, and the stop path shrinks it. Both paths set IsLoading
 * around their SyncWrapper loop. The unlock prompt reaches its caller through the Messenger: the
 * Enter handler sends UpdateUnlockCryptoMessage, which the handler registered just before
 * receives. Both windows are shown with Application.Current.MainWindow as the owner, and
 * NotifyIconViewModel.DummyWindow is called first when that is null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.Views;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// The crypto share being set up or managed, and the unlock prompt for encrypted folders.
    /// </summary>
    public class CryptoShareViewModel : ViewModelBase
    {
        public CryptoShareViewModel()
        {
            SendInvitationCommand = new RelayCommand(HandleSendInvitationCommand);
        }

        /// <summary>
        /// Its parameter must be the InviteColaboratorsTab, because the handler reads that tab's
        /// controls directly.
        /// </summary>
        public ICommand SendInvitationCommand { get; }

        /// <summary>
        /// Who the folder in NewShare is shared with (ManageShareTab).
        /// </summary>
        public ObservableCollection<ShareDataModel> Shares { get; } = new ObservableCollection<ShareDataModel>();

        /// <summary>
        /// These setters raise PropertyChanged only on an actual change, so writing the same value
        /// again does not notify bindings.
        /// </summary>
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

        private bool hasError;
        public bool HasError
        {
            get { return hasError; }
            set
            {
                if (hasError != value)
                {
                    hasError = value;
                    OnPropertyChanged("HasError");
                }
            }
        }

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

        /// <summary>
        /// Asks for the crypto pass in ProvideCryptoKeyWindow (Enter unlocks, Escape gives up) and
        /// runs onUnlocked once an UpdateUnlockCryptoMessage reports the folder unlocked.
        /// </summary>
        public void ShowUnlockCryptoMessage(Action onUnlocked)
        {
            // Dropping any earlier registration first means that opening the prompt twice leaves
            // one handler, so only the latest onUnlocked can run.
            Messenger.Default.Unregister<UpdateUnlockCryptoMessage>(this);
            Messenger.Default.Register<UpdateUnlockCryptoMessage>(this, msg =>
            {
                // The handler unregisters itself on the first message it gets, so a later unlock
                // message cannot run onUnlocked again.
                Messenger.Default.Unregister<UpdateUnlockCryptoMessage>(this);
                if (msg.CryptoUnlocked)
                {
                    onUnlocked();
                }
            });

            var window = new ProvideCryptoKeyWindow { DataContext = this };
            window.KeyUp += async (s, e) =>
            {
                if (e.Key != Key.Enter)
                {
                    return;
                }
                int res = await SyncWrapper.Instance.CryptoStart(window.CryptoKey.Password);
                // On a nonzero result the pass box is cleared for another try. The window stays
                // open and no message is sent, so onUnlocked does not run.
                if (res != 0)
                {
                    window.CryptoKey.Clear();
                    MessageHelper.Instance.HandleError(res, "");
                    return;
                }
                // Close comes before Send, so onUnlocked runs after the prompt is already gone.
                window.Close();
                Messenger.Default.Send(new UpdateUnlockCryptoMessage() { CryptoUnlocked = true });
            };
            if (Application.Current.MainWindow == null)
            {
                NotifyIconViewModel.DummyWindow();
            }
            // ShowWindow sets the owner only when the main window is visible. Otherwise the prompt
            // opens unowned at its default position.
            WindowHelper.Instance.ShowWindow(window, Application.Current.MainWindow);
        }

        /// <summary>
        /// Opens CryptoShareView for the crypto share's folder in a CryptoShareWindow, on the invite
        /// (0) or manage (1) tab.
        /// </summary>
        public void ShowCryptoShareWindow(MyShareModel share, int tab)
        {
            // A new ShareDataModel replaces NewShare, so only the name and the folder id come from
            // share. A message or permissions from an earlier window do not carry over.
            NewShare = new ShareDataModel { ShareName = share.ShareName, FolderId = share.FolderId };
            // Shares has only a getter, so it is cleared and refilled in place, and bindings keep
            // the same collection.
            Shares.Clear();
            foreach (var item in share.Shares)
            {
                Shares.Add(item);
            }
            var window = new CryptoShareWindow { Title = share.ShareName };
            window.currentContent.Content = new CryptoShareView { DataContext = this, selectedIndex = tab };
            if (Application.Current.MainWindow == null)
            {
                NotifyIconViewModel.DummyWindow();
            }
            WindowHelper.Instance.ShowWindow(window, Application.Current.MainWindow);
        }

        /// <summary>
        /// Invites each address typed in the tab (the parameter) to the crypto share, with the
        /// tab's text as message, its temporary pass and hint and NewShare's permissions, then
        /// reloads the shares and Shares.
        /// </summary>
        public async void HandleSendInvitationCommand(object parameter)
        {
            var tab = parameter as InviteColaboratorsTab;
            NewShare.Message = tab.txtUserEntry2.Text;
            string tempPass = tab.tempPass.cryptoBox.Password;
            // Both pass boxes must match before anything is sent. On a mismatch, IsLoading is
            // never set.
            if (tempPass != tab.tempPass.reCryptoBox.Password)
            {
                await MessageHelper.Instance.ShowError(SettingsViewModel.GetLanguageResource("Error"), "The passes do not match");
                return;
            }
            IsLoading = true;
            // The tokens are copied first. Each address gets its own call with a fresh
            // 1024-character error buffer. A CheckBadLoginToken result above 0 stops the remaining
            // invitations, but the reload below still runs.
            foreach (var mail in tab.ProjectsControl.Tokens.ToList())
            {
                var err = new StringBuilder(1024);
                int res = await SyncWrapper.Instance.CryptoShareFolder(NewShare, mail, tempPass, tab.tempPass.hintBox.Text, err, 1024);
                if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0)
                {
                    break;
                }
            }
            await NotifyIconViewModel.AppVM.SharesVM.LoadLinks();
            // Shares is rebuilt from the reloaded folder whose FolderId matches NewShare. If no
            // such folder is found, Shares ends empty.
            var folder = NotifyIconViewModel.AppVM.SharesVM.MySharesCompositeCollection.FirstOrDefault(f => f.FolderId == NewShare.FolderId);
            Shares.Clear();
            foreach (var share in folder?.Shares ?? Enumerable.Empty<ShareDataModel>())
            {
                Shares.Add(share);
            }
            IsLoading = false;
        }

        /// <summary>
        /// Stops sharing the folder with everyone in Shares: shares are stopped, pending requests
        /// cancelled. Then reloads the shares.
        /// </summary>
        public async void StopAccessToCryptoShare()
        {
            IsLoading = true;
            // Looping over a copy lets Remove change Shares inside the loop. A share leaves Shares
            // only after its call passed the check, so on a break it stays, along with every share
            // after it.
            foreach (var share in Shares.ToList())
            {
                var err = new StringBuilder(1024);
                int res = share.IsRequest
                    ? await SyncWrapper.Instance.CancelShareRequest(share.ShareId, err, 1024)
                    : await SyncWrapper.Instance.StopShare(share.ShareId, err, 1024);
                if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0)
                {
                    break;
                }
                Shares.Remove(share);
            }
            IsLoading = false;
            // LoadLinks is not awaited, so IsLoading is already false while the reload runs.
            NotifyIconViewModel.AppVM.SharesVM.LoadLinks();
        }
    }
}
