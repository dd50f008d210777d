using System.Windows;

namespace WpfpCloud.Views.TFA
{
    /// <summary>
    /// Interaction logic for CantRecieveTheCodeWindow.xaml; its DataContext is TFAViewModel.
    /// </summary>
    public partial class CantRecieveTheCodeWindow : Window
    {
        public CantRecieveTheCodeWindow()
        {
            InitializeComponent();
        }
    }
}
