/*
 * Registration page. OpenCommand switches the main window to this page and then loads the data
 * regions. The first region is preselected, and the list is broadcast through the MvvmLight
 * Messenger so other pages receive the same regions. RegisterCommand sends the e-mail, the
 * password, the terms flag and the chosen region's Binpai and LocationId to the engine. On success
 * it copies the e-mail into LoginVM, shows the login page and runs its login with the same
 * PasswordBox. CancelCommand returns to the login page.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Models;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// The e-mail/password registration page: terms accepted and a data region, then the login.
    /// </summary>
    public class RegisterViewModel : ViewModelBase, IPageViewModel
    {
        private List<ApiServerModel> servers;
        private ICommand openCommand;
        private ICommand registerCommand;
        private ICommand cancelCommand;

        public string Name
        {
            get { return "Register"; }
        }

        public UserArgs UserCredentials { get; } = new UserArgs();

        /// <summary>
        /// Raises no notification; the value goes to the engine unchanged, and the engine decides
        /// what an unaccepted value means.
        /// </summary>
        public bool TermsAccepted { get; set; }

        /// <summary>
        /// Its setter raises no notification, which is why LoadServers raises "SelectedServer"
        /// itself after choosing one.
        /// </summary>
        public ApiServerModel SelectedServer { get; set; }

        public List<ApiServerModel> Servers
        {
            get { return servers; }
            set
            {
                servers = value;
                OnPropertyChanged("Servers");
            }
        }

        public ICommand OpenCommand
        {
            get
            {
                if (openCommand == null)
                {
                    openCommand = new RelayCommand(new ExecuteDelegate(HandleOpenCommand));
                }
                return openCommand;
            }
        }

        public async void HandleOpenCommand(object parameter)
        {
            // The page is shown first, so the user sees it while the regions load.
            NotifyIconViewModel.AppVM.HandleChangeViewModelCommand(this);
            await LoadServers();
        }

        /// <summary>
        /// The library's data regions, sent to the social confirmation pages too.
        /// </summary>
        public async Task LoadServers()
        {
            StringBuilder err = new StringBuilder(1024);
            Servers = await SyncWrapper.Instance.GetApiServers(err, 1024);
            // With an empty list the engine's error text is shown, SelectedServer keeps its
            // previous value, and nothing is broadcast.
            if (Servers.Count == 0)
            {
                MessageHelper.Instance.HandleError(-1, err.ToString());
                return;
            }
            SelectedServer = Servers[0];
            OnPropertyChanged("SelectedServer");
            Messenger.Default.Send(new UpdateApiServersListMessage() { ApiServersList = Servers });
        }

        public ICommand RegisterCommand
        {
            get
            {
                if (registerCommand == null)
                {
                    registerCommand = new RelayCommand(new ExecuteDelegate(HandleRegisterCommand));
                }
                return registerCommand;
            }
        }

        /// <summary>
        /// Registers the e-mail with the password (parameter: the PasswordBox) on the chosen
        /// server, then logs in with them as the login page does.
        /// </summary>
        public async void HandleRegisterCommand(object parameter)
        {
            // Without a region, for instance when an earlier load failed, the command only retries
            // loading; the user must press Register again.
            if (SelectedServer == null)
            {
                await LoadServers();
                return;
            }
            StringBuilder err = new StringBuilder(1024);
            int res = await SyncWrapper.Instance.Register(UserCredentials.Email, ((PasswordBox)parameter).Password, TermsAccepted, SelectedServer.Binpai, SelectedServer.LocationId, err, 1024);
            if (res != 0)
            {
                MessageHelper.Instance.HandleError(res, err.ToString());
                return;
            }
            LoginViewModel login = NotifyIconViewModel.AppVM.LoginVM;
            login.UserCredentials.Email = UserCredentials.Email;
            NotifyIconViewModel.AppVM.HandleChangeViewModelCommand(login);
            // The parameter is still the PasswordBox, so the login reads the same password that
            // was just registered.
            login.HandleLoginCommand(parameter);
        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(new ExecuteDelegate(HandleCancelCommand));
                }
                return cancelCommand;
            }
        }

        public void HandleCancelCommand(object parameter)
        {
            NotifyIconViewModel.AppVM.HandleChangeViewModelCommand(NotifyIconViewModel.AppVM.LoginVM);
        }
    }
}
