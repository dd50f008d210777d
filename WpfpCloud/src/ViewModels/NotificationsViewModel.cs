using System.Collections.ObjectModel;
using System.Linq;
using WpfpCloud.Models;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// The notifications the popup shows; they are read from the library each time the popup
    /// opens.
    /// </summary>
    public class NotificationsViewModel : ViewModelBase
    {
        public ObservableCollection<NotificationDataModel> Notifications { get; } = new ObservableCollection<NotificationDataModel>();

        private bool fancyPopupOpened;
        public bool isFancyPopupOpened
        {
            get { return fancyPopupOpened; }
            set
            {
                fancyPopupOpened = value;
                if (value)
                {
                    LoadNotifications();
                }
            }
        }

        public async void LoadNotifications()
        {
            var notifications = await SyncWrapper.Instance.GetNotifications();
            Notifications.Clear();
            foreach (var notification in notifications)
            {
                Notifications.Add(notification);
            }
        }

        /// <summary>
        /// Marks the notifications the user has seen as read in the library and drops them from
        /// the list.
        /// </summary>
        public async void ClearSeenNotifications()
        {
            foreach (var notification in Notifications.Where(n => !n.NotSeen).ToList())
            {
                await SyncWrapper.Instance.MarkNotificationRead(notification.Id);
                Notifications.Remove(notification);
            }
        }
    }
}
