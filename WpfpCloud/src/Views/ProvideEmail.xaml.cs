/*
 * User-control code-behind with no logic beyond loading its markup in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for ProvideEmail.xaml
    /// </summary>
    public partial class ProvideEmail : UserControl
    {
        public ProvideEmail()
        {
            this.InitializeComponent();
        }

    }
}
