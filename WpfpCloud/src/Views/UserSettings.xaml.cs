/*
 * Code-behind for the user settings view, bound to the shared app view model. Each click handler
 * builds a web page URL by appending the current user's Auth token from UserCredentials. It checks
 * that the result parses as an absolute URI, opens it with
 * ProcessStartHelper.OpenUrlInDefaultBrowser and logs launch failures through
 * NotifyIconViewModel.log. The upgrade handler first records a tracking event and may stop with a
 * message instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.VisualStyles;
using System.Windows.Navigation;
using WpfpCloud.ViewModels;
using System.Net.Sockets;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.Helpers;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for UserSettingsView.xaml
    /// </summary>
    public partial class UserSettingsView : UserControl
    {
        public UserSettingsView()
        {
            InitializeComponent();
            // Bindings read and write the shared NotifyIconViewModel.AppVM, not a view-specific
            // model.
            this.DataContext = NotifyIconViewModel.AppVM;
        }

        // Events

        private void GetMoreClicked(object sender, RoutedEventArgs e)
        {
            // A null Auth concatenates as an empty string, so the URL is still built, with an
            // empty token value.
            string authToken = NotifyIconViewModel.AppVM.UserCredentials.Auth;

            Uri uri;
            if (!Uri.TryCreate("https://my.storagevendor.example/#page=uinvite&authtoken=" + authToken, UriKind.Absolute, out uri))
            {
                // If the combined string is not a valid absolute URI, nothing is opened and the
                // event is only marked handled.
                e.Handled = true;
                return;
            }

            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowser(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                // Launch failures are logged by message and swallowed, so the click never raises
                // an exception.
                NotifyIconViewModel.log.Error(ex.Message);
            }
            e.Handled = true;
        }

        /// <summary>
        /// async void because it is an event handler; the information message is awaited before
        /// returning.
        /// </summary>
        private async void UpgradeClicked(object sender, RoutedEventArgs e)
        {
            EventTrackerHelper.Instance.TrackEvent("Go Premium initiated");
            StoragePlanEnum plan = NotifyIconViewModel.AppVM.UserCredentials.Plan;

            // Only the two family plans need an ownership check; a member who is not the owner
            // gets an information message, and no pricing page is opened.
            if(plan == StoragePlanEnum.Family || plan == StoragePlanEnum.Family4g)
            {
                if(!NotifyIconViewModel.AppVM.UserCredentials.IsOwner)
                {
                    string caption = SettingsViewModel.GetLanguageResource("Upgrade");
                    string message = SettingsViewModel.GetLanguageResource("In order to upgrade");
                    await MessageHelper.Instance.ShowInfo(caption, message, null, MessageBoxButton.OK);
                    return;
                }
            }

            string authToken = NotifyIconViewModel.AppVM.UserCredentials.Auth;

            Uri uri;
            if (!Uri.TryCreate("https://www.storagevendor.example/cloud-storage-pricing-plans.html?authtoken=" + authToken, UriKind.Absolute, out uri))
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
            e.Handled = true;
        }

        private void MypCloudClicked(object sender, RoutedEventArgs e)
        {
            string authToken = NotifyIconViewModel.AppVM.UserCredentials.Auth;

            Uri uri;
            // Opens the account site's main page with the token, using the same build, check and
            // open steps as GetMoreClicked.
            if (!Uri.TryCreate("https://my.storagevendor.example/#authtoken=" + authToken, UriKind.Absolute, out uri))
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
            e.Handled = true;
        }

        private void OpenTrashClicked(object sender, RoutedEventArgs e)
        {
            string authToken = NotifyIconViewModel.AppVM.UserCredentials.Auth;

            Uri uri;
            // Same steps, aimed at the trash page.
            if (!Uri.TryCreate("https://my.storagevendor.example/#page=trash&authtoken=" + authToken, UriKind.Absolute, out uri))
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
            e.Handled = true;
        }

        /// <summary>
        /// Unlike the other handlers, this one never sets e.Handled and discards any exception
        /// without logging it.
        /// </summary>
        private void ManageSubsClicked(object sender, RoutedEventArgs e)
        {
            string authToken = NotifyIconViewModel.AppVM.UserCredentials.Auth;

            Uri uri;
            if (!Uri.TryCreate("https://www.storagevendor.example/manage-subscriptions.html?authtoken=" + authToken, UriKind.Absolute, out uri))
            {
                return;
            }

            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowser(uri.AbsoluteUri);
            }
            catch (Exception)
            {
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            string authToken = NotifyIconViewModel.AppVM.UserCredentials.Auth;

            Uri uri;
            // Same steps as GetMoreClicked, opening the account details tab; the event is marked
            // handled on every path.
            if (!Uri.TryCreate("https://my.storagevendor.example/#page=b_account&tab-baccount=myaccount&authtoken=" + authToken, UriKind.Absolute, out uri))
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
            e.Handled = true;
        }
    }
}
