/*
 * Code-behind for the backup folder picker window; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for BackUpFolderPickerWindow.xaml
    /// </summary>
    public partial class BackUpFolderPickerWindow : Window
    {
        public BackUpFolderPickerWindow()
        {
            InitializeComponent();
        }
    }
}
