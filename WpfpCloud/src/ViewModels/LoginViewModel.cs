using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.Models;
using WpfpCloud.Views;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// The e-mail/password login page, and the social registration started from the Facebook and
    /// Google confirmation pages.
    /// </summary>
    public class LoginViewModel : ViewModelBase, IPageViewModel
    {
        public string Name
        {
            get { return "Login"; }
        }

        public UserArgs UserCredentials { get; } = new UserArgs();

        private string message;
        /// <summary>
        /// The message is also handed to LoginRegisterViewModel, whose setter shows the dialog
        /// that belongs to it ("Bad login token" and the like).
        /// </summary>
        public string Message
        {
            get { return message; }
            set
            {
                if (value != message)
                {
                    message = value;
                    OnPropertyChanged("Message");
                }
                NotifyIconViewModel.AppVM.LogRegVM.Message = value;
            }
        }

        private bool isLoading;
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                if (value != isLoading)
                {
                    isLoading = value;
                    OnPropertyChanged("IsLoading");
                }
            }
        }

        /// <summary>
        /// Whether the library keeps the password (the login page's check box).
        /// </summary>
        public bool SavePassword { get; set; }

        private bool loggingIn;
        private string lastStatus;
        private ICommand loginCommand;
        private ICommand unlinkCommand;
        private ICommand changePasswordCommand;
        private ICommand saveNewPasswordCommand;
        private ICommand fbLoginCommand;
        private ICommand glLoginCommand;

        /// <summary>
        /// Kept referenced for as long as the library may call it, see psynclib_fb_authorize.
        /// </summary>
        private SyncWrapper.FBCB socialCallback;

        public ICommand LoginCommand
        {
            get
            {
                if (loginCommand == null)
                {
                    loginCommand = new RelayCommand(new ExecuteDelegate(HandleLoginCommand));
                }
                return loginCommand;
            }
        }

        /// <summary>
        /// Hands the e-mail and the password (parameter: the PasswordBox) to the library, which
        /// logs in; the outcome arrives as the engine's status, see HandleStatus.
        /// </summary>
        public async void HandleLoginCommand(object parameter)
        {
            loggingIn = true;
            lastStatus = null;
            await SyncWrapper.Instance.SetUserPass(UserCredentials.Email, ((PasswordBox)parameter).Password, SavePassword);
        }

        /// <summary>
        /// Each change of the engine's status is handed on as the message (LoginRegisterViewModel
        /// shows the ones it knows). After a login was started, a two-factor request on the login
        /// page opens the TFA page and a sync status means the login succeeded.
        /// </summary>
        public void HandleStatus(string status)
        {
            if (status == lastStatus)
            {
                return;
            }
            lastStatus = status;
            Application.Current.Dispatcher.Invoke(() => ShowStatus(status));
        }

        private async void ShowStatus(string status)
        {
            AppViewModel app = NotifyIconViewModel.AppVM;
            PStatusEnum value;
            if (!loggingIn)
            {
                Message = status;
            }
            else if (status == "Two Factor Auth Err" && app.CurrentPageViewModel == this)
            {
                await ShowTFAPage(app);
            }
            else if (Enum.TryParse(status.Replace(" ", ""), true, out value) && value != PStatusEnum.Relocating && value != PStatusEnum.Relocated)
            {
                loggingIn = false;
                app.LogRegVM.RaiseLoginSuccess();
            }
            else
            {
                Message = status;
            }
        }

        /// <summary>
        /// Type 1: codes sent to the account's devices or by SMS; type 2: codes of an
        /// authenticator app; any other type needs a newer app.
        /// </summary>
        private async Task ShowTFAPage(AppViewModel app)
        {
            int type = await SyncWrapper.Instance.TFAType();
            if (type == 1)
            {
                app.HandleChangeViewModelCommand(app.TFAVM);
                await app.TFAVM.SendNotifications();
            }
            else if (type == 2)
            {
                app.HandleChangeViewModelCommand(app.TFAVM);
                app.TFAVM.GoToGoogleCodeView();
            }
            else
            {
                loggingIn = false;
                await app.TFAVM.HandleOtherTFATypeError();
            }
        }

        public ICommand UnlinkCommand
        {
            get
            {
                if (unlinkCommand == null)
                {
                    unlinkCommand = new RelayCommand(new ExecuteDelegate(HandleUnlinkCommand));
                }
                return unlinkCommand;
            }
        }

        /// <summary>
        /// Unlinks the stored account (as the login view does for one without an e-mail) and
        /// shows the login page for another account.
        /// </summary>
        public void HandleUnlinkCommand(object parameter)
        {
            AppViewModel app = NotifyIconViewModel.AppVM;
            RegistryHelper.SetRegistryCurrentUser(@"Software\briviTec", "SyncDrive", "");
            SyncWrapper.Instance.Unlink();
            AppViewModel.email = "";
            UserCredentials.Email = "";
            UserCredentials.IsLoggedIn = false;
            app.RegisterVM.UserCredentials.Email = "";
            app.RegisterVM.UserCredentials.IsLoggedIn = false;
            app.LoggedInUser = false;
            app.SyncVM.ClearSyncCollection();
            SyncViewModel.SyncCollection.Clear();
            app.LogRegVM.IsWBVisible = false;
            app.LogRegVM.IsLoading = false;
            app.HandleChangeViewModelCommand(app.LogRegVM);
        }

        public ICommand ChangePasswordCommand
        {
            get
            {
                if (changePasswordCommand == null)
                {
                    changePasswordCommand = new RelayCommand(new ExecuteDelegate(HandleChangePasswordCommand));
                }
                return changePasswordCommand;
            }
        }

        public void HandleChangePasswordCommand(object parameter)
        {
            ChangePasswordWindow window = new ChangePasswordWindow();
            window.DataContext = this;
            WindowHelper.Instance.ShowDialog(window, Application.Current.MainWindow);
        }

        public ICommand SaveNewPasswordCommand
        {
            get
            {
                if (saveNewPasswordCommand == null)
                {
                    saveNewPasswordCommand = new RelayCommand(new ExecuteDelegate(HandleSaveNewPasswordCommand));
                }
                return saveNewPasswordCommand;
            }
        }

        /// <summary>
        /// Changes the account password from the window's oldPass to its newPass (parameter: the
        /// window), and closes the window when the server accepted it.
        /// </summary>
        public async void HandleSaveNewPasswordCommand(object parameter)
        {
            Window window = (Window)parameter;
            string oldPassword = ((PasswordBox)window.FindName("oldPass")).Password;
            string newPassword = ((PasswordBox)window.FindName("newPass")).Password;
            StringBuilder err = new StringBuilder(1024);
            int res = await SyncWrapper.Instance.ChangePassword(oldPassword, newPassword, err, 1024);
            if (res > 0)
            {
                NotifyIconViewModel.ShowError(err.ToString(), res, "");
            }
            else if (res < 0)
            {
                NotifyIconViewModel.ShowError("Network error!", 0, "");
            }
            else
            {
                window.Close();
            }
        }

        public ICommand FbLoginCommand
        {
            get
            {
                if (fbLoginCommand == null)
                {
                    fbLoginCommand = new RelayCommand(new ExecuteDelegate(HandleFbLoginCommand));
                }
                return fbLoginCommand;
            }
        }

        public async void HandleFbLoginCommand(object parameter)
        {
            await SocialLogin(SyncWrapper.Instance.FbAuthorize, SyncWrapper.Instance.FbLogin, NotifyIconViewModel.AppVM.FBLoginConfirmVM);
        }

        public ICommand GlLoginCommand
        {
            get
            {
                if (glLoginCommand == null)
                {
                    glLoginCommand = new RelayCommand(new ExecuteDelegate(HandleGlLoginCommand));
                }
                return glLoginCommand;
            }
        }

        public async void HandleGlLoginCommand(object parameter)
        {
            await SocialLogin(SyncWrapper.Instance.GlAuthorize, SyncWrapper.Instance.GlLogin, NotifyIconViewModel.AppVM.GLLoginConfirmVM);
        }

        /// <summary>
        /// Opens the provider's sign-in page in the browser; the token the library calls back
        /// with logs in, or, when no account goes with it, the confirmation page asks for the
        /// e-mail and data region to register with.
        /// </summary>
        private async Task SocialLogin(Func<SyncWrapper.FBCB, Task<string>> authorize, Func<string, StringBuilder, int, Task<int>> login, IPageViewModel confirmPage)
        {
            socialCallback = token => Application.Current.Dispatcher.Invoke(() => OnSocialToken(token, login, confirmPage));
            ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(await authorize(socialCallback));
        }

        private async void OnSocialToken(string token, Func<string, StringBuilder, int, Task<int>> login, IPageViewModel confirmPage)
        {
            AppViewModel app = NotifyIconViewModel.AppVM;
            StringBuilder err = new StringBuilder(1024);
            int res = await login(token, err, 1024);
            if (res == 0)
            {
                app.LogRegVM.RaiseLoginSuccess();
            }
            else if (res < 0)
            {
                MessageHelper.Instance.HandleError(res, err.ToString());
            }
            else
            {
                await SyncWrapper.Instance.SetStringValue("ap_access_token", token);
                await app.RegisterVM.LoadServers();
                app.HandleChangeViewModelCommand(confirmPage);
            }
        }

        public async void FbRegister(string binapi, uint locationId)
        {
            await SocialRegister(NotifyIconViewModel.AppVM.FBLoginConfirmVM.Email, binapi, locationId, SyncWrapper.Instance.FbLoginRegister);
        }

        public async void GlRegister(string binapi, uint locationId)
        {
            await SocialRegister(NotifyIconViewModel.AppVM.GLLoginConfirmVM.Email, binapi, locationId, SyncWrapper.Instance.GlLoginRegister);
        }

        /// <summary>
        /// Registers the e-mail with the social token held in "ap_access_token" (the confirmation
        /// pages clear it right after this returns, so it is read first) on the chosen API server,
        /// then logs in.
        /// </summary>
        private async Task SocialRegister(string email, string binapi, uint locationId, Func<string, string, StringBuilder, int, string, int, Task<int>> register)
        {
            var token = new StringBuilder(1024);
            SyncWrapper.Instance.ReadStringValue("ap_access_token", token, 1024);
            IsLoading = true;
            var err = new StringBuilder(1024);
            int res = await register(email, token.ToString(), err, 1024, binapi, (int)locationId);
            IsLoading = false;
            if (res != 0)
            {
                MessageHelper.Instance.HandleError(res, err.ToString());
                return;
            }

            UserCredentials.Email = email;
            UserCredentials.IsLoggedIn = true;
            NotifyIconViewModel.AppVM.LogRegVM.RaiseLoginSuccess();
        }
    }
}
