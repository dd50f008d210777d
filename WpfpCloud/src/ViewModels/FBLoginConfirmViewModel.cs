/*
 * Confirms a social-login registration: the user picks an API server, and the register command
 * passes that server's Binpai and LocationId to the login view model's FbRegister. The server list
 * and the current selection are shared with other view models through MVVM Light messages.
 * Incoming list and selection messages update local state, and choosing a server here broadcasts
 * it. Both commands reset AppViewModel.isSocialRegistrationStarted to No. The close command also
 * clears the stored fb_access_token and returns to the login page.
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
    public class FBLoginConfirmViewModel : ViewModelBase, IPageViewModel
    {
        #region variable declaration

        string email;
        List<WpfpCloud.Models.ApiServerModel> servers;
        WpfpCloud.Models.ApiServerModel selectedServer;
        ICommand fBLoginRegisterCommand;
        ICommand closeProvedFBEmailWindowCommand;

        #endregion

        public string Name
        {
            get { return "FBLoginConfirmViewModel"; }
        }

        public FBLoginConfirmViewModel()
        {
            // Subscriptions are made per instance in the constructor, so list and selection
            // messages sent any time after construction reach this view model.
            Messenger.Default.Register<UpdateApiServersListMessage>(this,
                (action) => ReceiveUpdateApiServersListMessage(action));

            Messenger.Default.Register<UpdateSelectedServerMessage>(this,
                (action) => ReceiveUpdateSelectedServerMessage(action));
        }

        /// <summary>
        /// Writes the field instead of the SelectedServer property, so a selection received from
        /// another sender updates the view without being broadcast again.
        /// </summary>
        private object ReceiveUpdateSelectedServerMessage(UpdateSelectedServerMessage msg)
        {
            this.selectedServer = msg.SelectedServer;
            OnPropertyChanged("SelectedServer");

            return null;
        }

        private object ReceiveUpdateApiServersListMessage(UpdateApiServersListMessage msg)
        {
            // Goes through the property setter, so PropertyChanged fires only when a different
            // list instance arrives. The current selection is left as it was. A null list is
            // stored as is, and the getter turns it into a new empty list on the next read.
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

        public List<WpfpCloud.Models.ApiServerModel> Servers
        {
            get
            {
                if (this.servers == null)
                {
                    this.servers = new List<WpfpCloud.Models.ApiServerModel>();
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

        public WpfpCloud.Models.ApiServerModel SelectedServer
        {
            get
            {
                // The fallback is cached and raises no PropertyChanged. With three servers,
                // Servers[0] is kept. With an empty list, a blank ApiServerModel is stored and
                // stays selected after a later list arrives, until the setter or a selection
                // message replaces it.
                if (this.selectedServer == null)
                {
                    if (this.Servers != null && this.Servers.Count > 0)
                    {
                        this.selectedServer = this.Servers[0];
                    }
                    else
                    {
                        this.selectedServer = new WpfpCloud.Models.ApiServerModel();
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

                    // Sent after the local notification so that every other view model registered
                    // for UpdateSelectedServerMessage takes on the same server.
                    UpdateSelectedServerMessage msg = new UpdateSelectedServerMessage();
                    msg.SelectedServer = this.selectedServer;
                    Messenger.Default.Send(msg);
                }
            }
        }

        #endregion

        #region commands

        public ICommand FBLoginRegisterCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance.
                if (this.fBLoginRegisterCommand == null)
                {
                    this.fBLoginRegisterCommand = new RelayCommand(new ExecuteDelegate(HandleFBLoginRegisterCommand));
                }
                return this.fBLoginRegisterCommand;
            }
        }

        public void HandleFBLoginRegisterCommand(object parameter)
        {
            // Reads SelectedServer through the property, so with no explicit choice the first
            // listed server, or a blank model for an empty list, is what gets registered.
            // ap_access_token is cleared only after FbRegister returns.
            NotifyIconViewModel.AppVM.LoginVM.FbRegister(this.SelectedServer.Binpai, this.SelectedServer.LocationId);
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
            // The token and the registration flag are both reset before MoveToLogin is called.
            SyncWrapper.Instance.SetStringValue("fb_access_token", "");
            AppViewModel.isSocialRegistrationStarted = IsSocialRegistrationStartedEnum.No;
            NotifyIconViewModel.MoveToLogin();
        }

        #endregion
    }
}
