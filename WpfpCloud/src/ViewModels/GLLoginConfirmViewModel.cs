/*
 * Confirms a social-login registration whose register command passes the chosen API server's
 * Binpai and LocationId to the login view model's GlRegister. The server list and selection stay
 * in step with other view models through MVVM Light messages: received lists and selections are
 * stored locally, and a selection made here is broadcast. Registering clears the stored
 * ap_access_token and resets AppViewModel.isSocialRegistrationStarted to No. Closing resets only
 * that flag and returns to the login page.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;

using WpfpCloud.Behavior;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.Models;
using WpfpCloud.Utilities;
using GalaSoft.MvvmLight.Messaging;


namespace WpfpCloud.ViewModels
{
    public class GLLoginConfirmViewModel : ViewModelBase, IPageViewModel
    {
        #region variable declaration

        string email;
        List<ApiServerModel> servers;
        ApiServerModel selectedServer;
        ICommand gLLoginRegisterCommand;
        ICommand closeProvedFBEmailWindowCommand;

        #endregion

        public string Name
        {
            get { return "GLLoginConfirmViewModel"; }
        }

        public GLLoginConfirmViewModel()
        {
            // Registered per instance, so messages sent any time after construction update this
            // view model.
            Messenger.Default.Register<UpdateApiServersListMessage>(this,
                (action) => ReceiveUpdateApiServersListMessage(action));

            Messenger.Default.Register<UpdateSelectedServerMessage>(this,
                (action) => ReceiveUpdateSelectedServerMessage(action));
        }

        /// <summary>
        /// Assigns the field directly, so an incoming selection refreshes the binding but is not
        /// re-sent as a new UpdateSelectedServerMessage.
        /// </summary>
        private object ReceiveUpdateSelectedServerMessage(UpdateSelectedServerMessage msg)
        {
            this.selectedServer = msg.SelectedServer;
            OnPropertyChanged("SelectedServer");

            return null;
        }

        private object ReceiveUpdateApiServersListMessage(UpdateApiServersListMessage msg)
        {
            // The setter raises PropertyChanged only for a different list instance and leaves the
            // current selection alone. If null is stored, the getter replaces it with an empty
            // list on the next read.
            this.Servers = msg.ApiServersList;

            return null;
        }

        #region properties
        public string Email
        {
            get { return email; }

            set
            {
                if (value != this.email)
                {
                    this.email = value;
                    OnPropertyChanged("Email");
                }
            }
        }

        public List<ApiServerModel> Servers
        {
            get
            {
                if (this.servers == null)
                {
                    this.servers = new List<ApiServerModel>();
                }
                return this.servers;
            }
            set
            {
                if (value != this.servers)
                {
                    this.servers = value;
                    OnPropertyChanged("Servers");
                }
            }
        }

        public ApiServerModel SelectedServer
        {
            get
            {
                // Picks a default lazily and keeps it. Three servers give Servers[0]. An empty
                // list gives a blank ApiServerModel, which remains selected even after servers
                // arrive, until a selection is set or received.
                if (this.selectedServer == null)
                {
                    if (this.Servers != null && this.Servers.Count > 0)
                    {
                        this.selectedServer = this.Servers[0];
                    }
                    else
                    {
                        this.selectedServer = new ApiServerModel();
                    }
                }
                return this.selectedServer;
            }
            set
            {
                if (value != this.selectedServer)
                {
                    this.selectedServer = value;
                    OnPropertyChanged("SelectedServer");

                    // Broadcast after raising PropertyChanged, so other registered view models
                    // adopt this selection.
                    UpdateSelectedServerMessage msg = new UpdateSelectedServerMessage();
                    msg.SelectedServer = this.selectedServer;
                    Messenger.Default.Send(msg);
                }
            }
        }

        #endregion

        #region commands

        public ICommand GLLoginRegisterCommand
        {
            get
            {
                // Built once on first access and reused for later bindings.
                if (this.gLLoginRegisterCommand == null)
                {
                    this.gLLoginRegisterCommand = new RelayCommand(new ExecuteDelegate(HandleGLLoginRegisterCommand));
                }
                return this.gLLoginRegisterCommand;
            }
        }

        public void HandleGLLoginRegisterCommand(object parameter)
        {
            // The SelectedServer getter supplies a default when nothing was chosen. The stored
            // ap_access_token is blanked only after GlRegister returns.
            NotifyIconViewModel.AppVM.LoginVM.GlRegister(this.SelectedServer.Binpai, this.SelectedServer.LocationId);
            SyncWrapper.Instance.SetStringValue("ap_access_token", "");
            AppViewModel.isSocialRegistrationStarted = IsSocialRegistrationStartedEnum.No;
        }

        public ICommand CloseProvedFBEmailWindowCommand
        {
            get
            {
                if (this.closeProvedFBEmailWindowCommand == null)
                {
                    this.closeProvedFBEmailWindowCommand = new RelayCommand(new ExecuteDelegate(HandleCloseProvedFBEmailWindowCommand));
                }
                return this.closeProvedFBEmailWindowCommand;
            }
        }

        public void HandleCloseProvedFBEmailWindowCommand(object parameter)
        {
            // Unlike the register handler, this handler leaves the stored tokens untouched and
            // only resets the flag before navigating to the login page.
            AppViewModel.isSocialRegistrationStarted = IsSocialRegistrationStartedEnum.No;
            NotifyIconViewModel.MoveToLogin();
        }

        #endregion
    }
}
