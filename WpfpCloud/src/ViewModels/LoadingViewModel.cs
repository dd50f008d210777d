/*
 * Page view model for a loading screen; it exposes a fixed Name and a Message that raises its
 * change notification on every assignment, even when the value is unchanged.
 */
using System.Windows;

namespace WpfpCloud.ViewModels
{
    public class LoadingViewModel : ViewModelBase, IPageViewModel
    {
        public string Name
        {
            get { return "Loading"; }
        }

        private string message;
        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }

        public LoadingViewModel()
        {

        }
    }
}
