/*
 * Drives the encrypted-folder screens. CryptoView, IsStarted and IsLocked have no setters and are
 * recomputed from the engine and the account on every read, so each command finishes by raising
 * their change notifications. Set-up runs in three steps. StartSetup sets settingUp so that the
 * set-up screen appears. SetupCrypto checks the two passes, keeps them in pendingPassword and
 * pendingHint, and opens ConfirmCryptoWindow. ConfirmSetup, bound inside that window, sets up and
 * starts the crypto folder, then closes the window. Unlock hands over to CryptoShareVM, while Lock
 * and GetHint call the engine directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.Views;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// Shared state of the crypto views: which screen shows, whether an operation is running, the
    /// quality score of the passphrase being typed, and the set-up, unlock, lock and hint commands.
    /// </summary>
    public class CryptoViewModel : ViewModelBase
    {
        private bool isLoading;
        private int passwordQuality;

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

        public int PasswordQuality
        {
            get { return passwordQuality; }
            set
            {
                if (passwordQuality != value)
                {
                    passwordQuality = value;
                    OnPropertyChanged("PasswordQuality");
                }
            }
        }

        /// <summary>
        /// Consulted only while crypto is not yet set up, to choose the set-up screen over the
        /// initial one. StartSetup sets it, and only a successful confirmation clears it.
        /// </summary>
        private bool settingUp;
        /// <summary>
        /// Filled by HandleSetupCryptoCommand and cleared when its dialog call returns;
        /// HandleConfirmSetupCommand reads them in between.
        /// </summary>
        private string pendingPassword;
        private string pendingHint;
        private ICommand startSetupCommand;
        private ICommand setupCryptoCommand;
        private ICommand confirmSetupCommand;
        private ICommand unlockCommand;
        private ICommand lockCommand;
        private ICommand getHintCommand;

        /// <summary>
        /// Which crypto screen CryptoMainView shows, read from the engine and the account: the
        /// V2 screens are for business accounts, split into owner and user.
        /// </summary>
        public string CryptoView
        {
            get
            {
                UserArgs user = NotifyIconViewModel.AppVM.UserCredentials;
                bool isSetup = SyncWrapper.Instance.IsCryptoSetup();
                // Example: a private account that is not set up and has settingUp true gets
                // "Setup". A business user who is not the owner, has a subscription, is not set up
                // and has no crypto folders gets "UserNoShare".
                if (!user.IsBusiness)
                {
                    return isSetup ? "Active" : settingUp ? "Setup" : "Initial";
                }
                if (user.IsOwner)
                {
                    return isSetup ? "OwnerActive" : settingUp ? "OwnerSetup" : "OwnerNotSet";
                }
                // The subscription is checked before isSetup, so a non-owner without a
                // subscription gets "UserNoActive" even when crypto is set up.
                if (!SyncWrapper.Instance.HasCryptoSubscription())
                {
                    return "UserNoActive";
                }
                if (isSetup)
                {
                    return "UserActive";
                }
                return SyncWrapper.Instance.HasCryptoFolders() ? "Invited" : "UserNoShare";
            }
        }

        public bool IsStarted
        {
            get { return SyncWrapper.Instance.IsCryptoStarted(); }
        }

        public bool IsLocked
        {
            // Both properties query the engine on each read, which is why RefreshState notifies
            // both of them.
            get { return !IsStarted; }
        }

        public ICommand StartSetupCommand
        {
            get
            {
                if (startSetupCommand == null)
                {
                    startSetupCommand = new RelayCommand(new ExecuteDelegate(HandleStartSetupCommand));
                }
                return startSetupCommand;
            }
        }

        public ICommand SetupCryptoCommand
        {
            get
            {
                if (setupCryptoCommand == null)
                {
                    setupCryptoCommand = new RelayCommand(new ExecuteDelegate(HandleSetupCryptoCommand));
                }
                return setupCryptoCommand;
            }
        }

        public ICommand ConfirmSetupCommand
        {
            get
            {
                if (confirmSetupCommand == null)
                {
                    confirmSetupCommand = new RelayCommand(new ExecuteDelegate(HandleConfirmSetupCommand));
                }
                return confirmSetupCommand;
            }
        }

        public ICommand UnlockCommand
        {
            get
            {
                if (unlockCommand == null)
                {
                    unlockCommand = new RelayCommand(new ExecuteDelegate(HandleUnlockCommand));
                }
                return unlockCommand;
            }
        }

        public ICommand LockCommand
        {
            get
            {
                if (lockCommand == null)
                {
                    lockCommand = new RelayCommand(new ExecuteDelegate(HandleLockCommand));
                }
                return lockCommand;
            }
        }

        public ICommand GetHintCommand
        {
            get
            {
                if (getHintCommand == null)
                {
                    getHintCommand = new RelayCommand(new ExecuteDelegate(HandleGetHintCommand));
                }
                return getHintCommand;
            }
        }

        public void HandleStartSetupCommand(object parameter)
        {
            settingUp = true;
            // CryptoView has no backing field, so this notification makes bindings rerun its
            // getter with the new flag.
            OnPropertyChanged("CryptoView");
        }

        /// <summary>
        /// parameter is the view holding cryptoBox, reCryptoBox and hintBox. A matching pass is
        /// kept until ConfirmCryptoWindow confirms or is closed.
        /// </summary>
        public async void HandleSetupCryptoCommand(object parameter)
        {
            var view = (FrameworkElement)parameter;
            string password = ((PasswordBox)view.FindName("cryptoBox")).Password;
            // Example: an empty pass, or "abc" against "abd", shows the error and stores nothing.
            if (password.Length == 0 || password != ((PasswordBox)view.FindName("reCryptoBox")).Password)
            {
                await MessageHelper.Instance.ShowError(SettingsViewModel.GetLanguageResource("Error"), "The passes do not match");
                return;
            }
            pendingPassword = password;
            pendingHint = ((TextBox)view.FindName("hintBox")).Text;
            IsLoading = true;
            var window = new ConfirmCryptoWindow();
            window.DataContext = this;
            // ShowDialog is not awaited, so the pending values below are cleared as soon as it
            // returns; ConfirmSetupCommand has to run before that point.
            WindowHelper.Instance.ShowDialog(window, Application.Current.MainWindow);
            pendingPassword = null;
            pendingHint = null;
        }

        /// <summary>
        /// Sets up the crypto folder with the pass and hint, then unlocks it. parameter is the
        /// ConfirmCryptoWindow, closed afterwards.
        /// </summary>
        public async void HandleConfirmSetupCommand(object parameter)
        {
            // CryptoStart runs only when set-up returned 0. A non-zero code from either step is
            // reported once below, and the window closes in both cases.
            int res = await SyncWrapper.Instance.CryptoSetup(pendingPassword, pendingHint);
            if (res == 0)
            {
                res = await SyncWrapper.Instance.CryptoStart(pendingPassword);
            }
            ((Window)parameter).Close();
            if (res != 0)
            {
                MessageHelper.Instance.HandleError(res, "");
            }
            else
            {
                // On failure settingUp stays true, so a crypto folder that is still not set up
                // keeps showing its set-up screen.
                settingUp = false;
            }
            RefreshState();
        }

        public void HandleUnlockCommand(object parameter)
        {
            // RefreshState is passed as the callback so the screen updates once the unlock flow
            // calls it.
            NotifyIconViewModel.AppVM.CryptoShareVM.ShowUnlockCryptoMessage(() => RefreshState());
        }

        public async void HandleLockCommand(object parameter)
        {
            int res = await SyncWrapper.Instance.CryptoStop();
            if (res != 0)
            {
                MessageHelper.Instance.HandleError(res, "");
            }
            RefreshState();
        }

        public async void HandleGetHintCommand(object parameter)
        {
            var hint = await SyncWrapper.Instance.GetCryptoHint();
            // Item1 is the engine's result code and Item2 is the hint text, which is shown only
            // when the code is 0.
            if (hint.Item1 != 0)
            {
                MessageHelper.Instance.HandleError(hint.Item1, "");
                return;
            }
            await MessageHelper.Instance.ShowInfo("Hint", hint.Item2);
        }

        private void RefreshState()
        {
            OnPropertyChanged("CryptoView");
            OnPropertyChanged("IsStarted");
            OnPropertyChanged("IsLocked");
        }
    }
}
