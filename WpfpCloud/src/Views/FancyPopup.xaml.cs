/*
 * Code-behind for a notification popup bound to the shared notifications view model: selecting an
 * item marks it seen, and showing or hiding keeps the view model's open flag in step.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using WpfpCloud.ViewModels;
using WpfpCloud.Models;

namespace WpfpCloud.Views
{
    public partial class FancyPopup : UserControl
    {
        public FancyPopup()
        {
            InitializeComponent();
            DataContext = NotifyIconViewModel.AppVM.NotificationsVM;
        }

        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when the selection is cleared; items that are not notifications are ignored.
            var selectedItem = (sender as ListView).SelectedItem;
            if (selectedItem != null)
            {
                if (selectedItem as NotificationDataModel != null)
                {
                    ((NotificationDataModel)selectedItem).NotSeen = false;
                }
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a true-to-false change counts as closing and false-to-true as opening.
            if (!(bool)e.NewValue && (bool)e.OldValue)
            {
                if (NotifyIconViewModel.AppVM != null && NotifyIconViewModel.AppVM.NotificationsVM != null)
                {
                    NotifyIconViewModel.AppVM.NotificationsVM.ClearSeenNotifications();
                }

                // Reaches the list's ScrollViewer through its template's first child, a Decorator,
                // so the next opening starts at the top; a failed cast skips this.
                var border = VisualTreeHelper.GetChild(listView, 0) as Decorator;
                if (border != null)
                {
                    var scrollViewer = border.Child as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToVerticalOffset(0);
                    }
                }
                NotifyIconViewModel.AppVM.NotificationsVM.isFancyPopupOpened = false;
            }
            else if ((bool)e.NewValue && !(bool)e.OldValue)
            {
                NotifyIconViewModel.AppVM.NotificationsVM.isFancyPopupOpened = true;
            }
            
        }
    }
}
