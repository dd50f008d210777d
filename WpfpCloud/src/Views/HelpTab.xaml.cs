/*
 * User-control code-behind that resizes the application's main window to 720 by 450 units whenever
 * the control asks to be brought into view.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.Helpers;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for HelpTab.xaml
    /// </summary>
    public partial class HelpTab : UserControl
    {
        public HelpTab()
        {
            this.InitializeComponent();
        }

        private void UserControl_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // This runs on every bring-into-view request, so any size the user gave the window is
            // overwritten each time.
            Application.Current.MainWindow.Height = 450;
            Application.Current.MainWindow.Width = 720;
        }
    }
}
