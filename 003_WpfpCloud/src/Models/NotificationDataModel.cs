using WpfpCloud.ViewModels;

namespace WpfpCloud.Models
{
    public class NotificationDataModel : ViewModelBase
    {
        private bool notSeen;

        public bool NotSeen
        {
            get { return notSeen; }
            set { notSeen = value; OnPropertyChanged("NotSeen"); }
        }
    }
}
