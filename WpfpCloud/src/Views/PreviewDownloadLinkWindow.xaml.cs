/*
 * Window whose bindings read the application's links view model, assigned as its data context when
 * it is constructed.
 */
namespace WpfpCloud.Views {
    using System.Windows;
    using System.Windows.Controls;

    using WpfpCloud.ViewModels;

    /// <summary>
    /// Interaction logic for PreviewDownloadLinkWindow.xaml
    /// </summary>
    public partial class PreviewDownloadLinkWindow : Window {
        public PreviewDownloadLinkWindow() {
            InitializeComponent();
            this.DataContext = NotifyIconViewModel.AppVM.LinksVM;
        }
    }
}
