/*
 * Code-behind for a dialog that edits a shared link's expiry. The check box turns the date picker
 * on or off and writes the expiry into SharesVM.SelectedLink, raising its change notice each time.
 * The save button reads Change only when the link already exists in SharesViewModel.Links with an
 * expiry that has not passed. Otherwise it reads Save. Clicking the panel opens the pricing page
 * in the default browser.
 */
namespace WpfpCloud.Views
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WpfpCloud.ViewModels;

    /// <summary>
    /// Interaction logic for LinkExpireSettingsWindow.xaml
    /// </summary>
    public partial class LinkExpireSettingsWindow : Window
    {
        public LinkExpireSettingsWindow()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Past dates can't be picked; the minimum is set once at load time and is not
            // refreshed.
            this.picker.Minimum = System.DateTime.Now;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.picker.IsEnabled = true;

            // Looks the selected link up among the known links by LinkId; no match means a new
            // link.
            var link = SharesViewModel.Links.FirstOrDefault(l => l.LinkId == NotifyIconViewModel.AppVM.SharesVM.SelectedLink.LinkId);

            if (link == null)
            {
                this.saveBtn.Content = SettingsViewModel.GetLanguageResource("Save");
                // A new link starts with an expiry one hour from now, e.g. 14:00 gives 15:00.
                NotifyIconViewModel.AppVM.SharesVM.SelectedLink.Expire = System.DateTime.Now.AddHours(1);
            }
            else
            {
                // An expired link is handled like a new one. A null or future expiry is kept as it
                // is and the button reads Change.
                if (link.Expire != null && link.Expire < DateTime.Now)
                {
                    this.saveBtn.Content = SettingsViewModel.GetLanguageResource("Save");
                    NotifyIconViewModel.AppVM.SharesVM.SelectedLink.Expire = System.DateTime.Now.AddHours(1);
                }
                else
                {
                    this.saveBtn.Content = SettingsViewModel.GetLanguageResource("Change");
                    NotifyIconViewModel.AppVM.SharesVM.SelectedLink.Expire = link.Expire;
                }
            }

            // Raised after the Expire change so views bound to SelectedLink refresh.
            NotifyIconViewModel.AppVM.SharesVM.RaiseSelectedLinkChanged();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.picker.IsEnabled = false;
            // Unchecking clears the expiry and resets the button to Save.
            NotifyIconViewModel.AppVM.SharesVM.SelectedLink.Expire = null;
            NotifyIconViewModel.AppVM.SharesVM.RaiseSelectedLinkChanged();
            this.saveBtn.Content = SettingsViewModel.GetLanguageResource("Save");
        }

        private async void StackPanel_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var token = NotifyIconViewModel.AppVM.UserCredentials.Auth;

            // The user's auth token is added as a query value; if the result is not a valid
            // absolute URI the click is swallowed without opening anything.
            if (!Uri.TryCreate("https://www.vendor.example/storage-pricing-plans.html?authtoken=" + token, UriKind.Absolute, out var uri))
            {
                e.Handled = true;
                return;
            }

            // Browser launch failures are only logged by message, and the event is marked handled
            // on every path.
            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowser(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                NotifyIconViewModel.log.Error(ex.Message);
            }
            finally
            {
                e.Handled = true;
            }
        }
    }
}
