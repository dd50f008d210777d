using System;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Models
{
    /// <summary>
    /// A notification with the id the library marks read by, its text and time.
    /// </summary>
    public class NotificationDataModel : ViewModelBase
    {
        private bool notSeen;

        public uint Id { get; set; }
        public string Text { get; set; }
        public DateTime Time { get; set; }

        public bool NotSeen
        {
            get { return notSeen; }
            set { notSeen = value; OnPropertyChanged("NotSeen"); }
        }
    }
}
