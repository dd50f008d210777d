/*
 * Code-behind for the login screen: a known email locks the email box, and on load focus goes to
 * the password box, or, if the locked box is empty, the app is unlinked at once.
 */
using System.Windows.Controls;
using WpfpCloud.ViewModels;
using System.Windows;
using WpfpCloud.Helpers;

namespace WpfpCloud.Views
{
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
            if (!string.IsNullOrEmpty(AppViewModel.email))
            {
                emailBox.IsEnabled = false;
            }
        }

        private void LoginViewLoaded(object sender, RoutedEventArgs e)
        {
            if (emailBox.IsEnabled)
            {
                emailBox.Focus();
            }
            else
            {
                // The box is locked yet shows no email, so instead of prompting for a password the
                // account link is removed.
                if (string.IsNullOrEmpty(emailBox.Text))
                {
                    FastUnlink();
                }
                else
                {
                    passBox.Focus();
                }
            }
        }

        private static void FastUnlink()
        {
            if (NotifyIconViewModel.AppVM.Status.Status == PStatusEnum.Relocating ||
                NotifyIconViewModel.AppVM.Status.Status == PStatusEnum.Relocated) return;

            // The shared isUnlinking flag is raised for the whole teardown and lowered only after
            // the sync collections are cleared.
            NotifyIconViewModel.isUnlinking = true;
            NotifyIconViewModel.AppVM.LoginVM.IsLoading = false;
            NotifyIconViewModel.AppVM.LoginVM.Message = "Unlinking";

            RegistryHelper.SetRegistryCurrentUser(@"Software\briviTec", "SyncDrive", "");

            SyncWrapper.Instance.Unlink();

            // Both the login and register view models are reset, so neither still reports the old
            // email or a logged-in state.
            NotifyIconViewModel.AppVM.LoginVM.UserCredentials.Email = "";
            NotifyIconViewModel.AppVM.RegisterVM.UserCredentials.Email = "";
            NotifyIconViewModel.AppVM.LoginVM.UserCredentials.IsLoggedIn = false;
            NotifyIconViewModel.AppVM.RegisterVM.UserCredentials.IsLoggedIn = false;

            NotifyIconViewModel.AppVM.LoggedInUser = false;

            NotifyIconViewModel.AppVM.SyncVM.ClearSyncCollection();
            SyncViewModel.SyncCollection.Clear();

            NotifyIconViewModel.isUnlinking = false;
        }
    }
}
