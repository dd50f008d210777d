/*
 * User-control code-behind that centres the application's main window on the primary screen when
 * the control loads, using the window's current width and height.
 */
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for NotLoggedView.xaml
    /// </summary>
    public partial class NotLoggedView : UserControl
    {
        public NotLoggedView()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;
            double cWidth = Application.Current.MainWindow.Width;
            double cHeight = Application.Current.MainWindow.Height;

            // Only the primary screen's size is used. Example: a 1080-high screen and a 450-high
            // window give Top = 540 - 225 = 315.
            Application.Current.MainWindow.Left = width / 2 - cWidth / 2;
            Application.Current.MainWindow.Top = height / 2 - cHeight / 2;
        }

    }
}
