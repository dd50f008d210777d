using System.Windows;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for AddNewSyncWindow.xaml; its DataContext is SyncViewModel or AddMultiSyncViewModel.
    /// </summary>
    public partial class AddNewSyncWindow : Window
    {
        public AddNewSyncWindow()
        {
            InitializeComponent();
        }
    }
}
