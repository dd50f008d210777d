/*
 * Handles hyperlink clicks by passing each link's NavigateUri text through
 * SettingsViewModel.GetLanguageResource and opening the result in the default browser. A failed
 * launch is logged rather than thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for RegisterView.xaml
    /// </summary>
    public partial class RegisterView : UserControl
    {
        public RegisterView()
        {
            this.InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Uri uri;
            // If the resource text is not an absolute URI, nothing opens. The event is still
            // marked handled, so the Hyperlink does not navigate by itself.
            if (Uri.TryCreate(SettingsViewModel.GetLanguageResource((sender as Hyperlink).NavigateUri.ToString()), UriKind.Absolute, out uri))
            {
                try
                {
                    ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(uri.AbsoluteUri);
                }
                catch (Exception ex)
                {
                    NotifyIconViewModel.log.Error(ex.Message);
                }
            }
            e.Handled = true;
        }
    }
}
