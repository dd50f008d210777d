/*
 * Window code-behind with no logic of its own beyond loading its markup in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for RemotePickerWindow.xaml
    /// </summary>
    public partial class RemotePickerWindow : Window
    {
        public RemotePickerWindow()
        {
            InitializeComponent();
        }
    }
}
