using System.Linq;
using System.Windows;
using WpfpCloud.ViewModels;
using WpfpCloud.Views;

namespace WpfpCloud.Helpers
{
    public class WindowHelper
    {
        private static WindowHelper instance;

        public static WindowHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WindowHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// Creates the main window when none exists (a dummy window is replaced), then shows and
        /// activates it on AppVM's current page.
        /// </summary>
        public void ShowMainWindow()
        {
            MainWindow window = Application.Current.MainWindow as MainWindow;
            if (window == null)
            {
                window = new MainWindow();
                Application.Current.MainWindow = window;
            }
            window.Show();
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Activate();
        }

        /// <summary>
        /// Brings an open window of the same type to the front instead of opening a second one.
        /// </summary>
        public void ShowWindowHelper(Window window, Window owner)
        {
            Window open = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w != window && w.GetType() == window.GetType() && w.IsVisible);
            if (open != null)
            {
                open.Activate();
                return;
            }
            ShowWindow(window, owner);
        }

        public void ShowWindow(Window window, Window owner)
        {
            SetOwner(window, owner);
            window.Show();
            window.Activate();
        }

        public void ShowDialog(Window window, Window owner)
        {
            SetOwner(window, owner);
            window.ShowDialog();
        }

        /// <summary>
        /// True when the owner already owns a window of the same type.
        /// </summary>
        public bool HasChild(Window window, Window owner)
        {
            if (owner == null)
            {
                return false;
            }
            return owner.OwnedWindows.OfType<Window>().Any(w => w != window && w.GetType() == window.GetType());
        }

        private static void SetOwner(Window window, Window owner)
        {
            if (owner != null && owner != window && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }
    }
}
