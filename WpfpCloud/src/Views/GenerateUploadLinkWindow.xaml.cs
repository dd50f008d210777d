/*
 * Code-behind for a window whose XAML bindings read from the links view model of the app.
 */
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for GenerateUploadLinkWindow.xaml
    /// </summary>
    public partial class GenerateUploadLinkWindow : Window
    {
        public GenerateUploadLinkWindow()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against LinksVM, reached through the static
            // NotifyIconViewModel.AppVM, rather than a new view model.
            this.DataContext = NotifyIconViewModel.AppVM.LinksVM;
        }
    }
}
