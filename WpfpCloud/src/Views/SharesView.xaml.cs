/*
 * User control bound from construction to the shares view model held by the application view
 * model.
 */
namespace WpfpCloud.Views {
    using System.Windows;
    using System.Windows.Controls;

    using WpfpCloud.ViewModels;

    public partial class SharesView : UserControl {
        public SharesView() {
            InitializeComponent();
            this.DataContext = NotifyIconViewModel.AppVM.SharesVM;
        }

        private async void TabItem_GotFocus(object sender, RoutedEventArgs e) {
        }
    }
}
