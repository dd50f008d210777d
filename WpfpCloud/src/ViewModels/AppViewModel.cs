/*
 * Root view model of the main window. It holds one instance of every page view model and switches
 * CurrentPageViewModel between them. The constructor shows the loading page and hooks both
 * login-success events. It then asks the sync engine for its stored user name: none leads to the
 * login/register page, and a name leads to ShowMainPage. ShowMainPage loads the account, the
 * reminder hours, the syncs, links and bookmarks, then chooses the sync page or the add-sync page
 * from the start arguments. The static email field is filled here and read by other view models.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.Models;

namespace WpfpCloud.ViewModels
{
    public class AppViewModel : ViewModelBase
    {
        /// <summary>
        /// E-mail of the account stored in the engine; non-empty locks the login e-mail box.
        /// </summary>
        public static string email;
        public static IsSocialRegistrationStartedEnum isSocialRegistrationStarted;

        private IPageViewModel currentPageViewModel;
        private UserArgs userCredentials = new UserArgs();
        private bool loggedInUser;
        private RemindLaterEnum reminder;
        private ICommand verifyCommand;

        public AppViewModel()
        {
            // Property initializers run before the constructor body, so LogRegVM and Status
            // already exist when these handlers are attached; both kinds of login end in the same
            // main-page loading.
            LogRegVM.LoginSuccess += OnLoginSuccess;
            LogRegVM.FirstLoginSuccess += OnLoginSuccess;
            // The main window's status texts are converted from the whole model.
            Status.PropertyChanged += (sender, e) => OnPropertyChanged("Status");
            // The loading page stays up while ShowFirstPage awaits the engine; ShowFirstPage is
            // async void, so the constructor returns before the real first page is chosen.
            CurrentPageViewModel = LoadingVM;
            ShowFirstPage();
        }

        /// <summary>
        /// Each page view model is created once with this object and kept for its lifetime, so a
        /// page keeps its state when the user switches away and back.
        /// </summary>
        public SyncViewModel SyncVM { get; } = new SyncViewModel();
        public SharesViewModel SharesVM { get; } = new SharesViewModel();
        public SettingsViewModel SettingsVM { get; } = new SettingsViewModel();
        public LinksViewModel LinksVM { get; } = new LinksViewModel();
        public LoginRegisterViewModel LogRegVM { get; } = new LoginRegisterViewModel();
        public LoginViewModel LoginVM { get; } = new LoginViewModel();
        public RegisterViewModel RegisterVM { get; } = new RegisterViewModel();
        public CryptoViewModel CryptoVM { get; } = new CryptoViewModel();
        public CryptoShareViewModel CryptoShareVM { get; } = new CryptoShareViewModel();
        public NotificationsViewModel NotificationsVM { get; } = new NotificationsViewModel();
        public UploadsViewModel UploudsVM { get; } = new UploadsViewModel();
        public AddMultiSyncViewModel AddMultiSyncVM { get; } = new AddMultiSyncViewModel();
        public TFAViewModel TFAVM { get; } = new TFAViewModel();
        public LoadingViewModel LoadingVM { get; } = new LoadingViewModel();
        public FBLoginConfirmViewModel FBLoginConfirmVM { get; } = new FBLoginConfirmViewModel();
        public GLLoginConfirmViewModel GLLoginConfirmVM { get; } = new GLLoginConfirmViewModel();

        public StatusDataModel Status { get; } = new StatusDataModel();

        /// <summary>
        /// The page the main window shows.
        /// </summary>
        public IPageViewModel CurrentPageViewModel
        {
            get { return currentPageViewModel; }
            set
            {
                // Assigning the page already shown raises no notification.
                if (currentPageViewModel != value)
                {
                    currentPageViewModel = value;
                    OnPropertyChanged("CurrentPageViewModel");
                }
            }
        }

        public UserArgs UserCredentials
        {
            get { return userCredentials; }
            // Only ShowMainPage replaces the whole object; the notification makes bindings read
            // the new account.
            private set
            {
                userCredentials = value;
                OnPropertyChanged("UserCredentials");
            }
        }

        public bool LoggedInUser
        {
            get { return loggedInUser; }
            set
            {
                if (loggedInUser != value)
                {
                    loggedInUser = value;
                    // Every real change is persisted as the text "True" or "False" under the
                    // current user's registry key before bindings are notified.
                    RegistryHelper.SetRegistryCurrentUser(@"Software\briviTec", "Logged", value.ToString());
                    OnPropertyChanged("LoggedInUser");
                }
            }
        }

        /// <summary>
        /// Hours until the update reminder; the value is saved by the About view.
        /// </summary>
        public RemindLaterEnum Reminder
        {
            get { return reminder; }
            set
            {
                if (reminder != value)
                {
                    reminder = value;
                    OnPropertyChanged("Reminder");
                }
            }
        }

        public ICommand VerifyCommand
        {
            get
            {
                // Created on first read; later reads return the same command instance.
                if (verifyCommand == null)
                {
                    verifyCommand = new RelayCommand(new ExecuteDelegate(HandleVerifyCommand));
                }
                return verifyCommand;
            }
        }

        /// <summary>
        /// Asks the server to send the verification e-mail to the account's address.
        /// </summary>
        public async void HandleVerifyCommand(object parameter)
        {
            StringBuilder err = new StringBuilder(1024);
            // Result codes: above 0 is an engine error whose text is written into err, up to 1024
            // characters; below 0 is a network failure; 0 means the mail was sent.
            int res = await SyncWrapper.Instance.VerifyEmail(err, 1024);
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
                string title = SettingsViewModel.GetLanguageResource("Verification");
                string message = SettingsViewModel.GetLanguageResource("An email with a verification link has been sent to");
                string check = SettingsViewModel.GetLanguageResource("Please, check your email");
                // The address comes from UserCredentials, which ShowMainPage filled from the
                // engine.
                await MessageHelper.Instance.ShowInfo(title, message + " " + UserCredentials.Email + check);
            }
        }

        public void HandleChangeViewModelCommand(IPageViewModel page)
        {
            // Invoke runs the assignment synchronously on the UI thread, so async continuations
            // and event handlers on other threads can switch pages.
            Application.Current.Dispatcher.Invoke(() => CurrentPageViewModel = page);
        }

        /// <summary>
        /// A linked account goes straight to the main page, otherwise the login page is shown.
        /// </summary>
        private async void ShowFirstPage()
        {
            // A null or empty name means the engine holds no linked account.
            email = await SyncWrapper.Instance.GetUserName();
            if (string.IsNullOrEmpty(email))
            {
                HandleChangeViewModelCommand(LogRegVM);
            }
            else
            {
                await ShowMainPage();
            }
        }

        private async void OnLoginSuccess(object sender, EventArgs e)
        {
            await ShowMainPage();
        }

        /// <summary>
        /// Loads the account and the syncs, then shows the main menu, or the suggested syncs when
        /// the program was started to add folders.
        /// </summary>
        private async System.Threading.Tasks.Task ShowMainPage()
        {
            // The account is read first because email and the login page's e-mail box are copied
            // from it; setting LoggedInUser also writes the registry flag.
            UserCredentials = await SyncWrapper.Instance.GetUserInfo();
            email = UserCredentials.Email;
            LoginVM.UserCredentials.Email = email;
            LoggedInUser = true;
            StringBuilder sb = new StringBuilder(1024);
            // The reminder is stored as text in hours. For example, "24" parses and becomes
            // (RemindLaterEnum)24, while text that does not parse leaves Reminder as it was.
            await SyncWrapper.Instance.GetStringValue("Reminder", sb, 1024);
            int hours;
            if (int.TryParse(sb.ToString(), out hours))
            {
                Reminder = (RemindLaterEnum)hours;
            }
            // Syncs, links and bookmarks are loaded before any page switch, so the page shown
            // already has its collections.
            SyncVM.LoadSyncCollection();
            SharesVM.LoadLinks();
            SharesVM.LoadBookmarks();
            string[] args = App.startArgs;
            // args[0] is the verb and the whole array goes to AddMultiSyncCommand. Length > 1
            // needs at least one item after the verb: {"AddSync", "C:\\Docs"} opens the add-sync
            // page, while {"AddSync"} alone falls through to the sync page.
            if (args != null && args.Length > 1 && (args[0] == "AddSync" || args[0] == "AddRemoteSync"))
            {
                AddMultiSyncVM.AddMultiSyncCommand(args);
                HandleChangeViewModelCommand(AddMultiSyncVM);
            }
            else
            {
                HandleChangeViewModelCommand(SyncVM);
            }
        }
    }
}
