using System;
using WpfpCloud.Helpers.Enums;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// State of the uploads tab: the upload status flags and the local folder the file picker
    /// starts in.
    /// </summary>
    public class UploadsViewModel : ViewModelBase
    {
        private UploadStatusEnum uploadStatus;
        private string pickerLocalFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        public UploadStatusEnum UploadStatus
        {
            get { return uploadStatus; }
            set
            {
                if (uploadStatus != value)
                {
                    uploadStatus = value;
                    OnPropertyChanged("UploadStatus");
                }
            }
        }

        public string PickerLocalFolder
        {
            get { return pickerLocalFolder; }
            set
            {
                if (pickerLocalFolder != value)
                {
                    pickerLocalFolder = value;
                    OnPropertyChanged("PickerLocalFolder");
                }
            }
        }
    }
}
