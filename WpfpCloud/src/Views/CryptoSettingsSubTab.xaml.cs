using System.Windows.Controls;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for CryptoSettingsSubTab.xaml
    /// </summary>
    public partial class CryptoSettingsSubTab : UserControl
    {
        /// <summary>
        /// The constructor only loads the XAML; no handlers live here.
        /// </summary>
        public CryptoSettingsSubTab()
        {
            InitializeComponent();
        }
    }
}
