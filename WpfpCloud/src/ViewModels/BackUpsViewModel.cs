/*
 * Manages backups in the sync engine: the user picks a local folder and a backup is created for
 * it, or a backup is deleted by its Id. BackUps is static and is read from the engine on every
 * access. After each create or delete, the static BackUpsChanged event is raised so that listeners
 * read the list again. AddBackUp opens the picker window with this object as its DataContext.
 * SetLocalPath fills LocalFolderPath from a folder dialog, and SaveBackUp creates the backup and
 * closes the picker window passed as its parameter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Ookii.Dialogs.Wpf;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.Views;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// The backups the sync engine holds, read afresh on each access.
    /// </summary>
    public class BackUpsViewModel : ViewModelBase
    {
        private string localFolderPath;
        private ICommand addBackUpCommand;
        private ICommand setLocalPathCommand;
        private ICommand saveBackUpCommand;
        private ICommand cancelCommand;
        private ICommand deleteBackUpCommand;

        public static List<BackUpModel> BackUps
        {
            // Each read calls the engine, so every binding read gets a fresh list.
            get { return SyncWrapper.Instance.GetBackUps(); }
        }

        /// <summary>
        /// Tells bindings to (BackUpsViewModel.BackUps) to read the list again.
        /// </summary>
        public static event EventHandler BackUpsChanged;

        /// <summary>
        /// The local folder chosen in BackUpFolderPickerWindow.
        /// </summary>
        public string LocalFolderPath
        {
            get { return localFolderPath; }
            set
            {
                if (localFolderPath != value)
                {
                    localFolderPath = value;
                    OnPropertyChanged("LocalFolderPath");
                }
            }
        }

        public ICommand AddBackUpCommand => addBackUpCommand ??= new RelayCommand(HandleAddBackUpCommand);

        private void HandleAddBackUpCommand(object parameter)
        {
            // Clearing the previous choice makes the picker open empty, and SaveBackUp refuses to
            // run until a folder is picked again.
            LocalFolderPath = "";
            Window wnd = new BackUpFolderPickerWindow();
            wnd.DataContext = this;
            // CenterOwner needs an owner, which ShowWindowHelper receives as the main window.
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowHelper.Instance.ShowWindowHelper(wnd, Application.Current.MainWindow);
        }

        public ICommand SetLocalPathCommand => setLocalPathCommand ??= new RelayCommand(HandleSetLocalPathCommand);

        private void HandleSetLocalPathCommand(object parameter)
        {
            VistaFolderBrowserDialog folderDialog = new VistaFolderBrowserDialog();
            // ShowDialog returns a nullable bool; both cancel (false) and null keep the current
            // path.
            if (folderDialog.ShowDialog().GetValueOrDefault())
            {
                LocalFolderPath = folderDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Creates the backup of LocalFolderPath; the picker (the parameter) closes when it succeeds.
        /// </summary>
        public ICommand SaveBackUpCommand => saveBackUpCommand ??= new RelayCommand(HandleSaveBackUpCommand);

        private async void HandleSaveBackUpCommand(object parameter)
        {
            // With no folder chosen, only an info message is shown and the picker stays open.
            if (string.IsNullOrEmpty(LocalFolderPath))
            {
                await MessageHelper.Instance.ShowInfo(SettingsViewModel.GetLanguageResource("Local Folder Path"), SettingsViewModel.GetLanguageResource("Local folder path should not be empty"));
                return;
            }
            StringBuilder err = new StringBuilder(1024);
            int res = await SyncWrapper.Instance.CreateBackUp(LocalFolderPath, err);
            // Raised whether creation succeeded or not, so the list always reflects the engine.
            BackUpsChanged?.Invoke(null, EventArgs.Empty);
            // The picker closes only when CheckBadLoginToken returns 0; otherwise it stays open
            // with the chosen path.
            if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) == 0)
            {
                (parameter as Window)?.Close();
            }
        }

        public ICommand CancelCommand => cancelCommand ??= new RelayCommand(HandleCancelCommand);

        private void HandleCancelCommand(object parameter)
        {
            (parameter as Window)?.Close();
        }

        /// <summary>
        /// Stops the backup whose Id is the parameter.
        /// </summary>
        public ICommand DeleteBackUpCommand => deleteBackUpCommand ??= new RelayCommand(HandleDeleteBackUpCommand);

        private async void HandleDeleteBackUpCommand(object parameter)
        {
            StringBuilder err = new StringBuilder(1024);
            // The parameter must be a boxed uint; an int or null fails the unboxing cast before
            // the engine is called.
            int res = await SyncWrapper.Instance.DeleteBackUp((uint)parameter, err);
            BackUpsChanged?.Invoke(null, EventArgs.Empty);
            await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString());
        }
    }
}
