using System.Windows.Controls;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for AdvancedSettingsSubTab.xaml
    /// </summary>
    public partial class AdvancedSettingsSubTab : UserControl
    {
        /// <summary>
        /// The constructor only loads the XAML; no handlers live here.
        /// </summary>
        public AdvancedSettingsSubTab()
        {
            InitializeComponent();
        }
    }
}
