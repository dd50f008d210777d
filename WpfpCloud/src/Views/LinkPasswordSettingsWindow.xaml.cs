/*
 * Code-behind for a dialog that sets a password on a shared link. The check box enables the
 * password box, and unchecking also clears it and resets the button to Save. Checking picks Save
 * or Change by whether the selected link, found by LinkId in SharesViewModel.Links, already has a
 * password. The hyperlink and a click on the grid both open the same pricing page in the default
 * browser, with the user's auth token in the address.
 */
namespace WpfpCloud.Views
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using WpfpCloud.ViewModels;

    /// <summary>
    /// Interaction logic for LinkPasswordSettingsWindow.xaml
    /// </summary>
    public partial class LinkPasswordSettingsWindow : Window
    {
        public LinkPasswordSettingsWindow()
        {
            this.InitializeComponent();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.pb.IsEnabled = false;
            // Clearing on uncheck means a re-check always starts with an empty box.
            this.pb.Clear();
            this.saveBtn.Content = SettingsViewModel.GetLanguageResource("Save");
            e.Handled = true;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.pb.IsEnabled = true;

            // An unknown link id means a new link, which is labelled Save.
            var link = SharesViewModel.Links.FirstOrDefault(l => l.LinkId == NotifyIconViewModel.AppVM.SharesVM.SelectedLink.LinkId);

            if (link == null)
            {
                this.saveBtn.Content = SettingsViewModel.GetLanguageResource("Save");
            }
            else
            {
                // Change appears only for an existing link that already has a password.
                if (link.HasPassword)
                {
                    this.saveBtn.Content = SettingsViewModel.GetLanguageResource("Change");
                }
                else
                {
                    this.saveBtn.Content = SettingsViewModel.GetLanguageResource("Save");
                }
            }

            // Handled keeps the Checked event from bubbling to parent elements.
            e.Handled = true;
        }

        /// <summary>
        /// Same pricing-page launch as Grid_MouseDown, marked handled on every path.
        /// </summary>
        private void Hyperlink_Click(object sender, RequestNavigateEventArgs e)
        {
            var token = NotifyIconViewModel.AppVM.UserCredentials.Auth;

            // An invalid URI after appending the token ends the handler without opening anything.
            if (!Uri.TryCreate("https://www.vendor.example/storage-pricing-plans.html?authtoken=" + token, UriKind.Absolute, out var uri))
            {
                e.Handled = true;
                return;
            }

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

        /// <summary>
        /// Reacts to a press of any mouse button on the grid, not only a left click.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var token = NotifyIconViewModel.AppVM.UserCredentials.Auth;

            if (!Uri.TryCreate("https://www.vendor.example/storage-pricing-plans.html?authtoken=" + token, UriKind.Absolute, out var uri))
            {
                e.Handled = true;
                return;
            }

            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowser(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                // Failures to start the browser are logged, not shown to the user.
                NotifyIconViewModel.log.Error(ex.Message);
            }
            finally
            {
                e.Handled = true;
            }
        }
    }
}
