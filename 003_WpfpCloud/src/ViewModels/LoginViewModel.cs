using System;
using System.Text;
using System.Threading.Tasks;
using WpfpCloud.Helpers;
using WpfpCloud.Models;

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
        /// pages clear it right after) on the chosen API server, then logs in.
        /// </summary>
        private async Task SocialRegister(string email, string binapi, uint locationId, Func<string, string, StringBuilder, int, string, int, Task<int>> register)
        {
            IsLoading = true;
            var token = new StringBuilder(1024);
            await SyncWrapper.Instance.GetStringValue("ap_access_token", token, 1024);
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
