// Stand-in for Hardcodet.NotifyIcon.Wpf's TaskbarIcon: a WPF element that puts an icon in the
// notification area through Windows Forms' NotifyIcon, opens its ContextMenu on right-click and
// shows balloon tips.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Forms = System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register("IconSource", typeof(ImageSource), typeof(TaskbarIcon),
            new FrameworkPropertyMetadata(null, OnIconSourceChanged));

        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register("ToolTipText", typeof(string), typeof(TaskbarIcon),
            new FrameworkPropertyMetadata(null, OnToolTipTextChanged));

        private readonly Forms.NotifyIcon notifyIcon = new Forms.NotifyIcon();

        public TaskbarIcon()
        {
            notifyIcon.MouseUp += (s, e) =>
            {
                if (e.Button == Forms.MouseButtons.Right)
                {
                    ShowContextMenu();
                }
            };
            notifyIcon.MouseDoubleClick += (s, e) =>
            {
                if (e.Button == Forms.MouseButtons.Left)
                {
                    TrayMouseDoubleClick?.Invoke(this, new RoutedEventArgs());
                }
            };
            notifyIcon.BalloonTipClicked += (s, e) => TrayBalloonTipClicked?.Invoke(this, new RoutedEventArgs());
            notifyIcon.Visible = true;
        }

        public event RoutedEventHandler TrayMouseDoubleClick;

        public event RoutedEventHandler TrayBalloonTipClicked;

        /// <summary>
        /// The icon shown in the notification area; an .ico resource such as a pack URI.
        /// </summary>
        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        public Icon Icon
        {
            get { return notifyIcon.Icon; }
            set { notifyIcon.Icon = value; }
        }

        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// Windows Forms balloons show one of the standard icons only, so the tip carries the tray
        /// icon and icon/largeIcon are not drawn.
        /// </summary>
        public void ShowBalloonTip(string title, string message, Icon icon, bool largeIcon)
        {
            notifyIcon.ShowBalloonTip(5000, title, message, Forms.ToolTipIcon.None);
        }

        public void Dispose()
        {
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
        }

        private void ShowContextMenu()
        {
            if (ContextMenu == null)
            {
                return;
            }
            ContextMenu.DataContext = DataContext;
            ContextMenu.Placement = PlacementMode.MousePoint;
            ContextMenu.IsOpen = true;
            HwndSource source = PresentationSource.FromVisual(ContextMenu) as HwndSource;
            if (source != null)
            {
                // The menu closes on a click elsewhere only while its window is in the foreground.
                SetForegroundWindow(source.Handle);
            }
        }

        private static void OnIconSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TaskbarIcon taskbarIcon = (TaskbarIcon)d;
            if (e.NewValue == null)
            {
                taskbarIcon.Icon = null;
                return;
            }
            Uri uri = (e.NewValue as BitmapImage)?.UriSource ?? new Uri(e.NewValue.ToString());
            using (System.IO.Stream stream = Application.GetResourceStream(uri).Stream)
            {
                taskbarIcon.Icon = new Icon(stream);
            }
        }

        private static void OnToolTipTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string text = (string)e.NewValue ?? string.Empty;
            // NotifyIcon.Text takes at most 63 characters.
            ((TaskbarIcon)d).notifyIcon.Text = text.Length > 63 ? text.Substring(0, 63) : text;
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
