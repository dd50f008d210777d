/*
 * Holds the engine status for binding. RefreshStatus writes all three properties from a
 * thread-pool thread after each library event.
 */
using WpfpCloud.Helpers;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Models
{
    /// <summary>
    /// The sync engine's status as read by psynclib_get_status.
    /// </summary>
    public class StatusDataModel : ViewModelBase
    {
        private PStatusEnum status;
        private string uploadstr;
        private string downloadstr;

        /// <summary>
        /// Keeps its last value when the status text does not parse, for example when it is empty.
        /// </summary>
        public PStatusEnum Status
        {
            get { return status; }
            set { status = value; OnPropertyChanged("Status"); }
        }

        public string Uploadstr
        {
            get { return uploadstr; }
            set { uploadstr = value; OnPropertyChanged("Uploadstr"); }
        }

        public string Downloadstr
        {
            get { return downloadstr; }
            set { downloadstr = value; OnPropertyChanged("Downloadstr"); }
        }
    }
}
