/*
 * User-control code-behind that centres the application's main window on the primary screen when
 * the control loads, using the window's current size.
 */
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.Helpers;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for LoadingView.xaml
    /// </summary>
    public partial class LoadingView : UserControl
    {
        public LoadingView()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;
            double cWidth = Application.Current.MainWindow.Width;
            double cHeight = Application.Current.MainWindow.Height;

            // Example: a 1920-wide screen and a 720-wide window give Left = 960 - 360 = 600. A
            // window wider than the screen gets a negative offset.
            Application.Current.MainWindow.Left = width / 2 - cWidth / 2;
            Application.Current.MainWindow.Top = height / 2 - cHeight / 2;
        }

    }
}
