/*
 * Window whose bindings resolve against the application-wide links view model, which the
 * constructor assigns as DataContext after InitializeComponent.
 */
using System.Windows;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views.Shares
{
    /// <summary>
    /// Interaction logic for GenerateDownloadLinkWindow.xaml
    /// </summary>
    public partial class GenerateDownloadLinkWindow : Window
    {
        public GenerateDownloadLinkWindow()
        {
            InitializeComponent();

            DataContext = NotifyIconViewModel.AppVM.LinksVM;
        }
    }
}
