/*
 * Code-behind for a control whose hyperlink opens a fixed web address in the default browser,
 * logging any failure instead of letting it escape the handler.
 */
namespace WpfpCloud.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using WpfpCloud.ViewModels;

    /// <summary>
    /// Interaction logic for V2CryptoOwnerActive.xaml.
    /// </summary>
    public partial class V2CryptoOwnerActive : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="V2CryptoOwnerActive"/> class.
        /// </summary>
        public V2CryptoOwnerActive()
        {
            this.InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // The hyperlink's own NavigateUri is ignored. If the fixed address fails to parse, the
            // event is marked handled and nothing opens.
            if (!Uri.TryCreate("https://www.cloudstorage.example/crypto", UriKind.Absolute, out Uri link))
            {
                e.Handled = true;
                return;
            }

            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(link.AbsoluteUri);
            }
            catch (Exception exception)
            {
                // Only the exception message is logged.
                NotifyIconViewModel.log.Error(exception.Message);
            }

            // Marking the event handled stops WPF from attempting its own navigation.
            e.Handled = true;
        }
    }
}
