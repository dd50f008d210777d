/*
 * Settings tab whose bindings resolve against the shared settings view model from
 * NotifyIconViewModel.AppVM.
 */
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for SettingsTab.xaml
    /// </summary>
    public partial class SettingsTab : UserControl
    {
        public SettingsTab()
        {
            InitializeComponent();
            this.DataContext = NotifyIconViewModel.AppVM.SettingsVM;
        }
    }
}
