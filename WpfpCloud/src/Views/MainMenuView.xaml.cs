using System.Windows.Controls;

namespace WpfpCloud.Views
{
    /// <summary>
    /// The main menu page (SyncViewModel): one radio button per tab, the tab's view beside them.
    /// </summary>
    public partial class MainMenuView : UserControl
    {
        public MainMenuView()
        {
            InitializeComponent();
        }
    }
}
