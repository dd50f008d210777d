/*
 * Holds the uploads tab's bindable state: the UploadStatus flags, which ShellExtServer masks and
 * sets as uploads run and as the engine goes offline or pauses, and the folder the local file
 * picker opens in, starting at the user's profile. Both setters notify only on a real change. The
 * errors command awaits the sync library's error list before showing it in a window owned by the
 * main window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.Views;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// State of the uploads tab: the upload status flags and the local folder the file picker
    /// starts in.
    /// </summary>
    public class UploadsViewModel : ViewModelBase
    {
        /// <summary>
        /// Combined flags; writers clear and set single bits, so Running, Finished, Error, Offline
        /// and Paused change independently.
        /// </summary>
        private UploadStatusEnum uploadStatus;
        private string pickerLocalFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        private ICommand showErrorsCommand;

        public UploadStatusEnum UploadStatus
        {
            get { return uploadStatus; }
            set
            {
                // An equal value raises no PropertyChanged.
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

        /// <summary>
        /// Opens ErrorListWindow on the sync library's error list, which ClearErrorList empties.
        /// </summary>
        public ICommand ShowErrorsCommand => showErrorsCommand ??= new RelayCommand(HandleShowErrorsCommand);

        private async void HandleShowErrorsCommand(object parameter)
        {
            Window wnd = new ErrorListWindow();
            // Awaited first, so the window opens with its error list already set.
            wnd.DataContext = await SyncWrapper.Instance.GetLibErrors();
            WindowHelper.Instance.ShowWindowHelper(wnd, Application.Current.MainWindow);
        }
    }
}
