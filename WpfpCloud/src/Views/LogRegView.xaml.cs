/*
 * Hosts an embedded WebView2 browser for the login and registration pages. The constructor stores
 * the instance in a static field and queues WebView2 setup at application-idle priority, using a
 * user data folder under local app data. If the runtime is missing, it shows an error, disposes
 * the sync wrapper and shuts the app down. Once setup completes, handlers send new-window requests
 * to the system browser and update the view model's flags when a navigation finishes, and some
 * browser features are switched off. Navigate waits until the browser core exists before it
 * navigates.
 */
using log4net;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Navigation;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for LogRegView.xaml
    /// </summary>
    public partial class LogRegView : UserControl
    {
        /// <summary>
        /// Each constructor call overwrites this, so it always refers to the most recently created
        /// instance.
        /// </summary>
        public static LogRegView current;
        private bool isUrlReady = false;

        /// <summary>
        /// This is passed to CreateAsync as the user data folder, so the WebView2 cache and cookies
        /// are kept under local app data between runs.
        /// </summary>
        private static string CacheFolderPath => System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "briviTec");

        public LogRegView()
        {
            this.InitializeComponent();
            current = this;

            // Setup is queued at ApplicationIdle so it runs after pending UI work rather than
            // inside the constructor. The returned dispatcher operation is discarded.
            _ = Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                new Action(async () =>
                {
                    // Removing the handler before adding it keeps exactly one subscription if this
                    // lambda runs again.
                    WB.CoreWebView2InitializationCompleted -= WB_CoreWebView2InitializationCompleted;
                    WB.CoreWebView2InitializationCompleted += WB_CoreWebView2InitializationCompleted;

                    try
                    {
                        // A null browser folder makes WebView2 use the installed runtime.
                        var _environment = await Microsoft.Web.WebView2.Core.CoreWebView2Environment.CreateAsync(null, CacheFolderPath);
                        await WB.EnsureCoreWebView2Async(_environment);
                    }
                    catch (WebView2RuntimeNotFoundException)
                    {
                        NotifyIconViewModel.log.Fatal("WebView2 runtime not found");
                        await Helpers.MessageHelper.Instance.ShowError("Error", "Microsoft Edge WebView2 runtime not found. Please, reinstall briviTec Drive.");
                        SyncWrapper.Instance.Dispose();
                        App.Current.Shutdown();
                    }

                    // The catch path falls through to this point, so both values are checked
                    // before logging the version.
                    if (WB.CoreWebView2 != null && WB.CoreWebView2.Environment != null)
                    {
                        NotifyIconViewModel.log.Info("WebView2 Runtime version: " + WB.CoreWebView2.Environment.BrowserVersionString);
                    }

                }));
            
            // WPF calls this callback only when the popup's Placement is set to Custom.
            pop.CustomPopupPlacementCallback = new System.Windows.Controls.Primitives.CustomPopupPlacementCallback(placePopup);
        }

        /// <summary>
        /// A link that would open a new window is opened in the default browser instead. Setting
        /// Handled stops WebView2 from opening its own window.
        /// </summary>
        private void CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(e.Uri);
            e.Handled = true;
        }

        /// <summary>
        /// Returns one placement that is 9 units left of the target and shifted vertically by
        /// PixelsToPoint. Horizontal is the primary axis used for screen-edge adjustment.
        /// </summary>
        public System.Windows.Controls.Primitives.CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
        {
            return new System.Windows.Controls.Primitives.CustomPopupPlacement[] {
                new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(-9, PixelsToPoint()), System.Windows.Controls.Primitives.PopupPrimaryAxis.Horizontal) };
        }

        /// <summary>
        /// Negates the caption height, subtracts 9 and multiplies the result by the device X scale.
        /// Example: a 23-unit caption at 150% scaling gives -32 * 1.5 = -48. If no transform is
        /// available, it returns 0.
        /// </summary>
        private double PixelsToPoint()
        {

            double pixelSize = -SystemParameters.WindowCaptionHeight - 9;
            double pointSize = 0;

            // A temporary HwndSource is created only to read the device transform, and it is
            // disposed straight away.
            using (HwndSource source = new HwndSource(new HwndSourceParameters()))
            {
                var scale = source.CompositionTarget?.TransformToDevice;

                // If CompositionTarget is null, the nullable matrix has no value and the result
                // stays 0.
                if (scale.HasValue)
                {
                    pointSize = pixelSize * scale.Value.M11;
                }
            }

            return pointSize;
        }

        /// <summary>
        /// Runs when browser setup finishes. Each handler is removed and then re-added so it is
        /// attached once.
        /// </summary>
        private void WB_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {

            if(WB != null && WB.CoreWebView2 != null)
            {
                WB.CoreWebView2.NewWindowRequested -= new EventHandler<CoreWebView2NewWindowRequestedEventArgs>(CoreWebView2_NewWindowRequested);
                WB.CoreWebView2.NewWindowRequested += new EventHandler<CoreWebView2NewWindowRequestedEventArgs>(CoreWebView2_NewWindowRequested);

                NotifyIconViewModel.log.Info("before navigate");
                WB.CoreWebView2.NavigationCompleted -= new EventHandler<CoreWebView2NavigationCompletedEventArgs>(CoreWebView2_NavigationCompleted);
                WB.CoreWebView2.NavigationCompleted += new EventHandler<CoreWebView2NavigationCompletedEventArgs>(CoreWebView2_NavigationCompleted);

                // Settings change only after a successful setup: browser shortcut keys, the
                // default context menu and autofill are turned off.
                if (e.IsSuccess && WB.CoreWebView2.Settings != null)
                {
                    try
                    {
                        WB.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                        WB.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                        WB.CoreWebView2.Settings.IsGeneralAutofillEnabled = false;
                    }
                    catch (Exception ex)
                    {
                        NotifyIconViewModel.log.Error("exception cought");
                    }
                }

                NotifyIconViewModel.log.Info("after navigate");
            }
            
            
        }

        /// <summary>
        /// Every completed navigation, whether it succeeded or not, hides the loading state and
        /// shows the browser.
        /// </summary>
        private async void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            NotifyIconViewModel.AppVM.LogRegVM.IsLoading = false;
            NotifyIconViewModel.AppVM.LogRegVM.IsWBVisible = true;
        }

        /// <summary>
        /// The link's own URI is not used; the view model's register command runs instead.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {

            NotifyIconViewModel.AppVM.LogRegVM.HandleRegisterCommand(null);
        }

        /// <summary>
        /// Checks for the browser core every 300 ms, up to 51 times (about 15 seconds). As soon as
        /// it exists, it navigates once and returns. If it never appears, only an error is logged.
        /// </summary>
        public async Task Navigate(string url)
        {
            NotifyIconViewModel.log.Error("Navigate " + url);
            int i = 0;
            do
            {
                if(WB != null && WB.CoreWebView2 != null)
                {
                    WB.CoreWebView2.Navigate(url);
                    return;
                }
                i++;

                await Task.Delay(300);
            } while (i <= 50);

            if(i > 50)
                NotifyIconViewModel.log.Error("No navigate");
        }
    }
}
