/*
 * Code-behind for the activation tab view; the constructor only loads its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for ActivationTab.xaml
    /// </summary>
    public partial class ActivationTab : UserControl
    {
        public ActivationTab()
        {
            InitializeComponent();
        }
    }
}
