using System.Windows;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for EditPermissionsWindow.xaml
    /// </summary>
    public partial class EditPermissionsWindow : Window
    {
        /// <summary>
        /// The constructor only loads the XAML; no code-behind logic here.
        /// </summary>
        public EditPermissionsWindow()
        {
            InitializeComponent();
        }
    }

}
