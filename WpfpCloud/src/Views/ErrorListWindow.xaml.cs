/*
 * Window code-behind whose only logic is a click handler that opens a fixed help page in the
 * default browser. A failed launch is logged, and the routed event is marked handled on every
 * path.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for ErrorListWindow.xaml
    /// </summary>
    public partial class ErrorListWindow : Window
    {
        public ErrorListWindow()
        {
            InitializeComponent();
        }

        private async void HowToFixClicked(object sender, RoutedEventArgs e)
        {
            Uri uri;
            // The URL is a constant, so parsing fails only if it is edited into an invalid
            // absolute URI. Even then the event is marked handled.
            if (Uri.TryCreate("https://www.brivitec.example/help/drive-help-center/how-to-troubleshoot-sync-or-backup-issues", UriKind.Absolute, out uri) == false)
            {
                e.Handled = true;
                return;
            }
            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                NotifyIconViewModel.log.Error(ex.Message);
            }

            e.Handled = true;
        }
    }
}
