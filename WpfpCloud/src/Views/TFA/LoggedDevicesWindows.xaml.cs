using System.Windows;

namespace WpfpCloud.Views.TFA
{
    /// <summary>
    /// Interaction logic for LoggedDevicesWindows.xaml; its DataContext is TFAViewModel.
    /// </summary>
    public partial class LoggedDevicesWindows : Window
    {
        public LoggedDevicesWindows()
        {
            InitializeComponent();
        }
    }
}
