using System;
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
        /// <summary>
        /// A notification with the id the library marks read by, and its text.
        /// </summary>
        public class Notification : NotificationDataModel
        {
            public uint Id { get; set; }
            public string Text { get; set; }
            public DateTime Time { get; set; }

            public override string ToString()
            {
                return Text;
            }
        }

        public ObservableCollection<Notification> Notifications { get; } = new ObservableCollection<Notification>();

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
