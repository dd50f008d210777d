/*
 * One sync pair as LoadSync reads it: local and remote paths with their last parts as names, the
 * sync mode, and the library's sync id. All properties except SyncId raise change events.
 */
using WpfpCloud.Helpers;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Models
{
    public class SyncDataModel : ViewModelBase
    {
        /// <summary>
        /// Public backing fields; writing them directly raises no change event.
        /// </summary>
        public string localFolderPath;
        public string remoteFolderPath;
        private string localFolderName;
        private string remoteFolderName;
        /// <summary>
        /// A new pair starts as TwoWay; LoadSync overwrites this with the library's type.
        /// </summary>
        private SyncMode mode = SyncMode.TwoWay;
        private bool isSelected;

        public string LocalFolderPath
        {
            get { return localFolderPath; }
            set { localFolderPath = value; OnPropertyChanged("LocalFolderPath"); }
        }

        public string RemoteFolderPath
        {
            get { return remoteFolderPath; }
            set { remoteFolderPath = value; OnPropertyChanged("RemoteFolderPath"); }
        }

        public string LocalFolderName
        {
            get { return localFolderName; }
            set { localFolderName = value; OnPropertyChanged("LocalFolderName"); }
        }

        public string RemoteFolderName
        {
            get { return remoteFolderName; }
            set { remoteFolderName = value; OnPropertyChanged("RemoteFolderName"); }
        }

        public SyncMode Mode
        {
            get { return mode; }
            set { mode = value; OnPropertyChanged("Mode"); }
        }

        /// <summary>
        /// Passed back to DeleteSync to remove the pair.
        /// </summary>
        public uint SyncId { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; OnPropertyChanged("IsSelected"); }
        }
    }
}
