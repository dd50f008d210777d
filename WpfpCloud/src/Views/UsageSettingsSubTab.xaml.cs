using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for UsageSettingsSubTab.xaml
    /// </summary>
    public partial class UsageSettingsSubTab : UserControl
    {
        public UsageSettingsSubTab()
        {
            InitializeComponent();
        }

        #region Event handlers
        /// <summary>
        /// Validates input in the numeric text boxes such as <see cref="CashesizeTextBox"/>. Allows only positive numbers in the input.
        /// </summary>
        /// <param name="sender">The text box.</param>
        /// <param name="e">Event args.</param>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex(@"[^0-9]+");
            // Setting Handled drops any typed text containing a non-digit, so signs and decimal
            // points cannot be entered.
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Handles all hyperlink navigation requests.
        /// </summary>
        /// <param name="sender">The hyperlink.</param>
        /// <param name="e">Event args.</param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            // NavigateUri holds only a page path appended to the help-center base. When it is
            // null, the base page itself opens.
            if (Uri.TryCreate("https://www.cloudvendor.example/help/drive-help-center/" + hyperlink.NavigateUri?.ToString(), UriKind.Absolute, out Uri? uri))
            {
                try
                {
                    ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(uri.AbsoluteUri);

                }
                catch (Exception ex)
                {
                    // A failure to start the browser is only logged; the user sees nothing.
                    NotifyIconViewModel.log.Error(ex.Message);
                }
            }
            // Always handled, so WPF does not try to navigate the hyperlink itself.
            e.Handled = true;
        }

        #endregion
    }
}
