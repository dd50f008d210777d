/*
 * Code-behind for the create-remote-folder window; its only logic moves keyboard focus to the text
 * box once the window has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for CreateRemoteFolderWindow.xaml
    /// </summary>
    public partial class CreateRemoteFolderWindow : Window
    {
        public CreateRemoteFolderWindow()
        {
            InitializeComponent();
        }

        private void CreateRemoteFolderWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on Loaded, after the visual tree exists, so typing goes straight into
            // the text box.
            textBox.Focus();
        }
    }
}
