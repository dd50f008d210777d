/*
 * Speed settings panel that keeps non-digit text out of its numeric boxes.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for SpeedSettingsSubTab.xaml
    /// </summary>
    public partial class SpeedSettingsSubTab : UserControl
    {
        public SpeedSettingsSubTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marks typed text handled when it contains any non-digit, for example "5a" or "-", so the
        /// box never receives it.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex(@"[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
