/*
 * Code-behind for a control that binds to the shared crypto view model and opens a fixed page in
 * the default browser when its hyperlink is clicked, logging any failure instead of throwing.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    ///     Interaction logic for ActivatedCryptoView.xaml
    /// </summary>
    public partial class ActivatedCryptoView : UserControl
    {
		public ActivatedCryptoView()
		{
			InitializeComponent();

			// NotifyIconViewModel.AppVM must already be set when this control is constructed.
			DataContext = NotifyIconViewModel.AppVM.CryptoVM;
		}

		/// <summary>
		/// The event's own Uri is ignored; a fixed address is always opened.
		/// </summary>
		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
            if (!Uri.TryCreate("https://www.brivitec.com/crypto", UriKind.Absolute, out Uri url))
            {
                e.Handled = true;
                return;
            }

            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(url.AbsoluteUri);
            }
            catch (Exception exception)
            {
                NotifyIconViewModel.log.Error(exception.Message);
            }
            // Marking the event handled stops the hyperlink's default navigation from also
            // running.
            e.Handled = true;
		}
	}
}
