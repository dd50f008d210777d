/*
 * Drives the folder-sync screen: it collects a local and a remote folder into a pending sync,
 * checks it, creates any missing folders and registers it with the sync engine singleton. The
 * pending sync and the list of syncs are static, so every instance and the dialogs share one copy.
 * After any add or delete, LoadSyncCollection reloads the list from the engine. UpdateFolderLists
 * then writes the folder lists to the per-user registry. The remote picker and the create-folder
 * dialog pass their results back through NewSync.RemoteFolderPath, so the create command relies on
 * the picker having set the parent path first.
 */
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.Views;
using WpfpCloud.Helpers.Enums;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// Bound as DataContext by the add-sync, remote-picker and create-folder windows, which invoke
    /// the commands below and hand in themselves or the selected item as the command parameter.
    /// </summary>
    public class SyncViewModel : ViewModelBase, IPageViewModel
    {
        private int selectedTab;
        /// <summary>
        /// Backing store for NewSync; static so PrepareNewSync and the dialogs all edit the same
        /// pending sync.
        /// </summary>
        public static SyncDataModel newSync;
        public StatusDataModel status;
        private StatusDataModel _status;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static ObservableCollection<SyncDataModel> syncCollection;
        public static ObservableCollection<Folder> remoteFolder;
        public static bool isCollectionChanged = false;
        public static bool notATabChange = false;

        public string Name
        {
            get { return "Main Menu"; }
        }

        /// <summary>
        /// Only the public status field is set here; the Status property reads the separate _status
        /// field, which stays null until assigned.
        /// </summary>
        public SyncViewModel()
        {
            status = new StatusDataModel();
        }

        /// <summary>
        /// Besides storing the index, switching to some tab indexes triggers side effects: leaving
        /// tab 9 clears upload status, and entering 22 or 23 reloads share data.
        /// </summary>
        public int SelectedTab
        {
            get
            {
                return selectedTab;
            }
            set
            {
                // Re-selecting the current tab returns early, so none of the reloads below run
                // twice.
                if (selectedTab == value)
                {
                    return;
                }

                // A value of -1 is never stored and raises no change notification; the previous
                // selection is kept.
                if (value != -1)
                {
                    // Checked before selectedTab is overwritten, so this fires when moving away
                    // from tab 9, not when moving to it.
                    if (selectedTab == 9)
                    {
                        ClearUploadStatus();
                    }
                    selectedTab = value;
                    OnPropertyChanged("SelectedTab");
                }

                // Links are refreshed in the engine before the shares view reloads them, so the
                // view reads the updated list.
                if (value == 22)
                {
                    SyncWrapper.Instance.RefreshLinks();
                    NotifyIconViewModel.AppVM.SharesVM.LoadLinks();
                }

                if (value == 23)
                {
                    NotifyIconViewModel.AppVM.SharesVM.LoadBookmarks();
                }
            }
        }

        /// <summary>
        /// Clears the Finished and Error flags of the upload view model without touching other
        /// flags, using &amp;= ~flag.
        /// </summary>
        public static void ClearUploadStatus()
        {
            // A finished upload also triggers engine cleanup, empties the engine error list and
            // resets the upload picker to the user profile folder.
            if (NotifyIconViewModel.AppVM.UploudsVM.UploadStatus.HasFlag(UploadStatusEnum.Finished))
            {
                NotifyIconViewModel.AppVM.UploudsVM.UploadStatus &= ~UploadStatusEnum.Finished;
                SyncWrapper.Instance.CleanUpTask(15);
                SyncWrapper.Instance.ClearErrorList();
                NotifyIconViewModel.AppVM.UploudsVM.PickerLocalFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }

            // Error is kept while Running is still set, so an upload in progress keeps showing its
            // error.
            if (NotifyIconViewModel.AppVM.UploudsVM.UploadStatus.HasFlag(UploadStatusEnum.Error) &&
                !NotifyIconViewModel.AppVM.UploudsVM.UploadStatus.HasFlag(UploadStatusEnum.Running))
            {            
                NotifyIconViewModel.AppVM.UploudsVM.UploadStatus &= ~UploadStatusEnum.Error;
            }
        }

        /// <summary>
        /// Never returns null: the getter creates an empty SyncDataModel on first read or after the
        /// field is set to null.
        /// </summary>
        public SyncDataModel NewSync
        {
            get
            {
                if (newSync == null) newSync = new SyncDataModel();
                return newSync;
            }
            set
            {
                newSync = value;
                OnPropertyChanged("NewSync");
            }
        }

        /// <summary>
        /// Notifies only when the reference actually changes; assigning the same object is silent.
        /// </summary>
        public StatusDataModel Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// Created lazily and static, so every view binding to it shares one collection.
        /// </summary>
        public static ObservableCollection<SyncDataModel> SyncCollection
        {
            get
            {
                if (syncCollection == null)
                    syncCollection = new ObservableCollection<SyncDataModel>();
                return syncCollection;
            }
            set
            {
                // The setter keeps the existing collection instance and copies items into it, so
                // bindings on the old instance see the new contents; value must not be null, since
                // it is enumerated.
                if (syncCollection == null)
                {
                    syncCollection = new ObservableCollection<SyncDataModel>();
                }
                else
                {
                    syncCollection.Clear();
                }

                foreach (var sync in value)
                {
                    syncCollection.Add(sync);
                }
            }
        }

        /// <summary>
        /// Same copy-into-existing pattern as SyncCollection; the tree bound to RemoteFolder keeps
        /// its source object.
        /// </summary>
        public static ObservableCollection<Folder> RemoteFolder
        {
            get
            {
                if (remoteFolder == null)
                    remoteFolder = new ObservableCollection<Folder>();
                return remoteFolder;
            }
            set
            {
                if (remoteFolder == null)
                {
                    remoteFolder = new ObservableCollection<Folder>();
                }

                remoteFolder.Clear();
                foreach (var sync in value)
                {
                    remoteFolder.Add(sync);
                }
            }
        }

        /// <summary>
        /// Each command below is created once on first read and cached, so the binding always gets
        /// the same ICommand instance.
        /// </summary>
        private ICommand addSyncCommand;

        public ICommand AddSyncCommand
        {
            get
            {
                if (addSyncCommand == null)
                {
                    addSyncCommand = new RelayCommand(new ExecuteDelegate(HandleAddSyncCommand));
                }

                return addSyncCommand;
            }
        }

        /// <summary>
        /// Runs on the UI thread via Dispatcher.Invoke, so it can be triggered from a non-UI
        /// thread; the window binds to this view model and so edits NewSync directly.
        /// </summary>
        public void HandleAddSyncCommand(object parameter)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => {
                EventTrackerHelper.Instance.TrackEvent("Sync initiated");
                Window wnd = new AddNewSyncWindow();
                wnd.DataContext = this;
                wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                WindowHelper.Instance.ShowWindowHelper(wnd, Application.Current.MainWindow);
            }));
        }

        private ICommand addSyncCancelCommand;

        public ICommand AddSyncCancelCommand
        {
            get
            {
                if (addSyncCancelCommand == null)
                {
                    addSyncCancelCommand = new RelayCommand(new ExecuteDelegate(HandleAddSyncCancelCommand));
                }

                return addSyncCancelCommand;
            }
        }

        /// <summary>
        /// Clearing both paths means the next add-sync dialog opens blank; nothing happens if the
        /// parameter is not an AddNewSyncWindow.
        /// </summary>
        public void HandleAddSyncCancelCommand(object parameter)
        {
            AddNewSyncWindow wnd = parameter as AddNewSyncWindow;
            if (wnd != null)
            {
                NewSync.RemoteFolderPath = "";
                NewSync.LocalFolderPath = "";
                wnd.Close();
            }
        }

        private ICommand addSyncSaveCommand;

        public ICommand AddSyncSaveCommand
        {
            get
            {
                if (addSyncSaveCommand == null)
                {
                    addSyncSaveCommand = new RelayCommand(new ExecuteDelegate(HandleAddSyncSaveCommand));
                }

                return addSyncSaveCommand;
            }
        }

        /// <summary>
        /// Validation runs before the dialog closes, so on invalid input the user stays in the
        /// dialog; after the dialog closes, errors are shown as separate messages.
        /// </summary>
        public async void HandleAddSyncSaveCommand(object parameter)
        {
            string text = string.Empty;
            string title = string.Empty;
            if (String.IsNullOrEmpty(NewSync.LocalFolderPath))
            {
                title = SettingsViewModel.GetLanguageResource("Local Folder Path");
                text = SettingsViewModel.GetLanguageResource("Local folder path should not be empty");
                await MessageHelper.Instance.ShowInfo(title, text, null, MessageBoxButton.OK);
                return;
            }
            if (String.IsNullOrEmpty(NewSync.RemoteFolderPath))
            {
                title = SettingsViewModel.GetLanguageResource("Remote Folder Path");
                text = SettingsViewModel.GetLanguageResource("Remote folder path should not be empty");
                await MessageHelper.Instance.ShowInfo(title, text, null, MessageBoxButton.OK);
                return;
            }
            // A path starting with a backslash, such as a UNC path, is rejected as a network
            // location.
            if (NewSync.LocalFolderPath.StartsWith(@"\"))
            {
                title = SettingsViewModel.GetLanguageResource("Local Folder Path");
                text = SettingsViewModel.GetLanguageResource("Local folder path should not be from a network drive");
                await MessageHelper.Instance.ShowInfo(title, text, null, MessageBoxButton.OK);
                return;
            }
            AddNewSyncWindow wnd = parameter as AddNewSyncWindow;
            if (wnd != null)
            {
                wnd.Close();
            }

            // Counting slashes picks the root-level case: "/Docs" has one slash and is checked and
            // created if needed; "/Docs/Sub" has two and skips this block, so no existence check
            // or creation happens for deeper paths.
            string remotepath = NewSync == null ? "" : NewSync.RemoteFolderPath;
            int slashCount = remotepath.Count(x => x == '/');
            if (slashCount == 1)
            {
                // A single slash equal to "/" means the whole remote root was chosen, which is
                // refused.
                if (remotepath.Equals("/"))
                {
                    string err = SettingsViewModel.GetLanguageResource("Error");
                    string message = SettingsViewModel.GetLanguageResource("not possible to sync your Root folder");
                    MessageHelper.Instance.ShowError(err, message, null);
                    return;
                }

                // Rebuilds the tree with a fresh root whose children are not yet loaded.
                LoadRemoteFolderTree();
                Folder root = RemoteFolder.FirstOrDefault();
                int cnt = 0;
                // Loads the root's children, retrying up to 10 times 100 ms apart while it is
                // still empty; a root with no subfolders ends after about 10 tries.
                while (root.Children.Count < 1 && cnt < 10)
                {
                    await root.LoadChildren();
                    await Task.Delay(100);
                    cnt++;
                }
                // Null when no root child has exactly this FullPath, which leads to creating the
                // folder below.
                Folder requestedFolder = root.Children.Count(x => x.FullPath == remotepath) == 0 ? null : root.Children.FirstOrDefault(x => x.FullPath == remotepath);
                if (requestedFolder == null)
                {
                    StringBuilder err = new StringBuilder(1024);
                    // The remote path is sent as UTF-8 bytes with a 1024-char error buffer that
                    // the engine fills on failure.
                    int res = await SyncWrapper.Instance.CreateRemoteFolder(System.Text.Encoding.UTF8.GetBytes(remotepath), err, 1024);
                    // A positive result from the login-token check stops the save before the sync
                    // is added.
                    if ((await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0))
                    {
                        return;
                    }
                }
            }
            // A missing local folder is created; if that throws, an English, non-localized error
            // is shown and the sync is not added.
            if (!Directory.Exists(NewSync.LocalFolderPath) && !String.IsNullOrWhiteSpace(NewSync.LocalFolderPath))
            {
                try
                {
                    Directory.CreateDirectory(NewSync.LocalFolderPath);
                } catch (Exception)
                {
                    string err = "Folder cannot be created";
                    string message = "Exception thrown while trying to create local directory " + NewSync.LocalFolderPath;
                    MessageHelper.Instance.ShowError(err, message, null);
                    return;
                }
            }

            // Refuses a local path that exactly equals the path of a backup whose FolderId is
            // non-zero; the comparison is a plain string match, so case or trailing-slash
            // differences are not caught.
            if (BackUpsViewModel.BackUps.Any(b => b.FolderId != 0 && (b.LocalFolderPath == NewSync.LocalFolderPath)))
            {
                string err = SettingsViewModel.GetLanguageResource("Folder cannot be synced");
                string cannot_add_sync_txt = SettingsViewModel.GetLanguageResource("attempting to sync is part of an active backup");
                MessageHelper.Instance.ShowError(err, cannot_add_sync_txt, null);
                return;
            }
            // Mode is passed as its numeric value; a negative result is reported through
            // HandleError, but the fields are still cleared and the list reloaded.
            int result = await SyncWrapper.Instance.AddSync(NewSync.localFolderPath, System.Text.Encoding.UTF8.GetBytes(remotepath), (uint)NewSync.Mode);
            if (result < 0)
            {
                await HandleError();
            }
            NewSync.RemoteFolderPath = "";
            NewSync.LocalFolderPath = "";

            // Reloading from the engine, instead of adding NewSync locally, makes the list reflect
            // what the engine actually stored.
            LoadSyncCollection();
        }

        /// <summary>
        /// Polls the engine's last error because it may not be set yet right after a failed call.
        /// </summary>
        private static async Task HandleError()
        {
            await Task.Delay(100);
            PErrorEnum err = (PErrorEnum)await SyncWrapper.Instance.GetLastError();
            int cnt = 0;
            // Waits 100 ms, then retries up to 10 more times while the code is still P_OK, about
            // 1.1 s at most; whatever code is read last, even P_OK, is passed on.
            while (err == PErrorEnum.P_OK && cnt < 10)
            {
                cnt++;
                await Task.Delay(100);
                err = (PErrorEnum)await SyncWrapper.Instance.GetLastError();
            }
            SyncWrapper.Instance.HandleError(err);
        }

        private ICommand gotopDriveCommand;

        public ICommand GotopDriveCommand
        {
            get
            {
                if (gotopDriveCommand == null)
                {
                    gotopDriveCommand = new RelayCommand(new ExecuteDelegate(HandleGotopDriveCommand));
                }

                return gotopDriveCommand;
            }
        }

        /// <summary>
        /// The parameter must be non-null, since ToString runs outside the try; failures while
        /// opening the location are only logged.
        /// </summary>
        public void HandleGotopDriveCommand(object parameter)
        {
            string path = parameter.ToString();
            try
            {
                ProcessStartHelper.OpenFileLocation(path);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        private ICommand deleteCommand;

        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new RelayCommand(new ExecuteDelegate(HandleDeleteCommand));
                }

                return deleteCommand;
            }
        }

        /// <summary>
        /// Deletion happens only on an explicit Yes; any other answer leaves the sync untouched.
        /// </summary>
        public async void HandleDeleteCommand(object parameter)
        {
            string text = string.Empty;
            string txt_info = string.Empty;
            txt_info = SettingsViewModel.GetLanguageResource("Delete sync");
            text = SettingsViewModel.GetLanguageResource("Are you sure you want to delete this sync");
            if ((await MessageHelper.Instance.ShowInfo(txt_info, text, Application.Current.MainWindow,MessageBoxButton.YesNo) == MessageBoxResult.Yes))
            {
                // Unboxing requires the parameter to be a boxed uint; any other type throws an
                // InvalidCastException here.
                uint syncID = (uint)parameter;
            
                // Reloading after the delete keeps the grid in step with the engine list.
                SyncWrapper.Instance.DeleteSync(syncID);
                LoadSyncCollection();
            }
        }

        private ICommand setLocalPathCommand;

        public ICommand SetLocalPathCommand
        {
            get
            {
                if (setLocalPathCommand == null)
                {
                    setLocalPathCommand = new RelayCommand(new ExecuteDelegate(HandleSetLocalPathCommand));
                }

                return setLocalPathCommand;
            }
        }

        /// <summary>
        /// Uses the Vista-style folder picker; any exception from the dialog or the path handling
        /// is turned into a localized message box.
        /// </summary>
        private void HandleSetLocalPathCommand(object parameter)
        {
            try
            {
                VistaFolderBrowserDialog folderDialog = new VistaFolderBrowserDialog();
                bool? result = folderDialog.ShowDialog();
                string path = folderDialog.SelectedPath;
                // GetValueOrDefault treats both a cancel (false) and no result (null) as not
                // chosen, leaving NewSync unchanged.
                if (result.GetValueOrDefault() && NewSync != null)
                {
                    NewSync.LocalFolderPath = path;
                    // A remote path is suggested only when none is set yet: "/" plus the name
                    // GetFolderName returns for the local path, so a remote path the user already
                    // chose is kept.
                    if (String.IsNullOrEmpty(NewSync.RemoteFolderPath))
                    {
                        NewSync.LocalFolderName = SyncWrapper.Instance.GetFolderName(NewSync.LocalFolderPath, "\\");
                        NewSync.RemoteFolderPath = "/" + newSync.LocalFolderName;
                    }
                }
            }
            catch (Exception)
            {
                MessageBoxButton button = MessageBoxButton.OK;
                MessageBoxImage icon = MessageBoxImage.Information;
                string err = string.Empty;
                err = SettingsViewModel.GetLanguageResource("Error");
                MessageBox.Show(SettingsViewModel.GetLanguageResource("Failed to set local path"), err, button, icon);
            }
        }

        private ICommand opentRemotePathPicker;

        public ICommand OpentRemotePathPicker
        {
            get
            {
                if (opentRemotePathPicker == null)
                {
                    opentRemotePathPicker = new RelayCommand(new ExecuteDelegate(HandleOpentRemotePathPicker));
                }

                return opentRemotePathPicker;
            }
        }

        /// <summary>
        /// The tree is rebuilt each time the picker opens, so it shows current remote folders
        /// rather than a cached tree.
        /// </summary>
        private void HandleOpentRemotePathPicker(object parameter)
        {
            LoadRemoteFolderTree();
            var wnd = parameter as AddNewSyncWindow;
            if (wnd != null)
            {
                new RemotePickerWindow()
                {
                    Owner = wnd,
                    DataContext = this,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }.ShowDialog();
            }
        }

        private ICommand remotePickupSaveCommand;

        public ICommand RemotePickupSaveCommand
        {
            get
            {
                if (remotePickupSaveCommand == null)
                {
                    remotePickupSaveCommand = new RelayCommand(new ExecuteDelegate(HandleRemotePickupSaveCommand));
                }

                return remotePickupSaveCommand;
            }
        }

        /// <summary>
        /// Finds the picker by type among open windows rather than from the parameter.
        /// </summary>
        private void HandleRemotePickupSaveCommand(object parameter)
        {
            Window remotePickWin = Application.Current.Windows.OfType<RemotePickerWindow>().FirstOrDefault();
            TreeView tree = remotePickWin.FindName("treeView") as TreeView;
            // With no selection the remote path falls back to "/", which the save command later
            // rejects as the root.
            if (tree != null && tree.SelectedItem != null)
            {
                Folder f = tree.SelectedItem as Folder;
                NewSync.RemoteFolderPath = f.FullPath;
            }
            else
            {
                NewSync.RemoteFolderPath = "/";
            }
            if (remotePickWin != null)
            {
                remotePickWin.Close();
            }
        }

        private ICommand remotePickupCancelCommand;

        public ICommand RemotePickupCancelCommand
        {
            get
            {
                if (remotePickupCancelCommand == null)
                {
                    remotePickupCancelCommand = new RelayCommand(new ExecuteDelegate(HandleRemotePickupCancelCommand));
                }

                return remotePickupCancelCommand;
            }
        }

        private void HandleRemotePickupCancelCommand(object parameter)
        {
            Window remotePickWin = parameter as Window;
            if (remotePickWin != null)
            {
                remotePickWin.Close();
            }
        }

        private ICommand remotePickupCreateFolderCommand;

        public ICommand RemotePickupCreateFolderCommand
        {
            get
            {
                if (remotePickupCreateFolderCommand == null)
                {
                    remotePickupCreateFolderCommand = new RelayCommand(new ExecuteDelegate(HandleRemotePickupCreateFolderCommand));
                }

                return remotePickupCreateFolderCommand;
            }
        }

        /// <summary>
        /// Stores the parent folder in NewSync.RemoteFolderPath; HandleCreateRemoteFolderCommand
        /// reads it back and appends the new name.
        /// </summary>
        private void HandleRemotePickupCreateFolderCommand(object parameter)
        {
            Folder f = parameter as Folder;
            if (f == null)
                NewSync.RemoteFolderPath = "/";
            else
                NewSync.RemoteFolderPath = f.FullPath;
            // The picker, if open, becomes the owner so the create dialog centers over it and
            // stays modal to it.
            Window remotePickWin = Application.Current.Windows.OfType<RemotePickerWindow>().FirstOrDefault();
            new CreateRemoteFolderWindow()
            {
                Owner = remotePickWin,
                DataContext = this,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();
        }

        private ICommand createRemoteFolderCommand;

        public ICommand CreateRemoteFolderCommand
        {
            get
            {
                if (createRemoteFolderCommand == null)
                {
                    createRemoteFolderCommand = new RelayCommand(new ExecuteDelegate(HandleCreateRemoteFolderCommand));
                }

                return createRemoteFolderCommand;
            }
        }

        /// <summary>
        /// The parameter is the typed folder name; surrounding whitespace is trimmed before the
        /// path is built.
        /// </summary>
        private async void HandleCreateRemoteFolderCommand(object parameter)
        {
            string name = parameter.ToString().Trim();
            StringBuilder err = new StringBuilder(1024);
            string? currentPath;
            // Avoids a double slash at the root: parent "/" and name "New" gives "/New"; parent
            // "/Docs" gives "/Docs/New".
            if (NewSync.RemoteFolderPath == "/")
                currentPath = "/" + name;
            else
                currentPath = NewSync.RemoteFolderPath + "/" + name;
            int res = await SyncWrapper.Instance.CreateRemoteFolder(System.Text.Encoding.UTF8.GetBytes(currentPath), err, 1024);
            CreateRemoteFolderWindow createRemoteWindow = Application.Current.Windows.OfType<CreateRemoteFolderWindow>().FirstOrDefault();
            // On a positive token-check result the path resets to "/" and the create dialog stays
            // open.
            if ((await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0))
            {
                NewSync.RemoteFolderPath = "/";
                return;
            }

            // The new folder becomes the pending remote path even if the tree refresh below finds
            // nothing.
            NewSync.RemoteFolderPath = currentPath;
            Window remotePickWin = Application.Current.Windows.OfType<RemotePickerWindow>().FirstOrDefault();
            if (remotePickWin != null && createRemoteWindow != null)
            {
                TreeView? tree = remotePickWin.FindName("treeView") as TreeView;
                if (tree != null)
                {
                    Folder? item;
                    // Refreshes the selected folder, or the first tree item when nothing usable is
                    // selected, so the new child appears.
                    if (tree.SelectedItem != null && tree.SelectedItem is Folder)
                        item = tree.SelectedItem as Folder;
                    else
                        item = tree.Items.GetItemAt(0) as Folder;
                    if (item != null)
                    {
                        // Children are reloaded before expanding, and the new folder is selected
                        // only if its FullPath matches the pending path exactly.
                        await item.LoadChildren();
                        item.IsExpanded = true;
                        Folder child = item.Children.FirstOrDefault(f => f.FullPath == NewSync.RemoteFolderPath);
                        if (child != null && !String.IsNullOrEmpty(child.FullPath))
                        {
                            child.IsSelected = true;                            
                        }
                    }
                }
            }
            // Closed last, after the tree refresh, and only on success.
            if (createRemoteWindow != null)
            {
                createRemoteWindow.Close();
            }
         }


        private ICommand cancelCreateRemoteFolderCommand;

        public ICommand CancelCreateRemoteFolderCommand
        {
            get
            {
                if (cancelCreateRemoteFolderCommand == null)
                {
                    cancelCreateRemoteFolderCommand = new RelayCommand(new ExecuteDelegate(HandleCancelCreateRemoteFolderCommand));
                }

                return cancelCreateRemoteFolderCommand;
            }
        }

        /// <summary>
        /// Looks up the dialog by type, so it closes whichever create-folder window is open
        /// regardless of the parameter.
        /// </summary>
        private void HandleCancelCreateRemoteFolderCommand(object parameter)
        {
            Window createRemoteWindow = Application.Current.Windows.OfType<CreateRemoteFolderWindow>().FirstOrDefault();
            if (createRemoteWindow != null)
            {
                createRemoteWindow.Close();
            }
        }


        #region SyncView
        private ICommand goToFolder;

        public ICommand GoToFolder
        {
            get
            {
                if (goToFolder == null)
                {
                    goToFolder = new RelayCommand(new ExecuteDelegate(HandleGoToFolderCommand));
                }

                return goToFolder;
            }
        }

        /// <summary>
        /// Same behavior as HandleGotopDriveCommand: the parameter must be non-null, and errors are
        /// only logged.
        /// </summary>
        private void HandleGoToFolderCommand(object parameter)
        {
            string path = parameter.ToString();
            try
            {
                ProcessStartHelper.OpenFileLocation(path);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Each read of these properties builds a new always-executable command that opens a fixed
        /// web address.
        /// </summary>
        public ICommand GotoHelp
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () => OpenUri("https://www.storagevendor.example/help/drive-help-center/"),
                    CanExecuteFunc = () => true
                };
            }
        }

        public ICommand GotoTutorial
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () => OpenUri("https://blog.storagevendor.example/category/features/"),
                    CanExecuteFunc = () => true
                };
            }
        }

        public ICommand GotoContactUs
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () => OpenUri("https://www.storagevendor.example/company/contactus.html"),
                    CanExecuteFunc = () => true
                };
            }
        }

        /// <summary>
        /// Strings that do not parse as absolute URIs are silently ignored; launch failures are
        /// logged, not shown.
        /// </summary>
        private static void OpenUri(string uri)
        {
            Uri validUri;
            if (!Uri.TryCreate(uri, UriKind.Absolute, out validUri))
                return;
            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(validUri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }
        #endregion

        #region DataGrid

        /// <summary>
        /// Rebuilds SyncCollection from the engine by index, dropping and deleting entries whose
        /// remote path is "/Invalid/Path", then rewrites the registry lists.
        /// </summary>
        public async void LoadSyncCollection()
        {
            // The lambda is async and cast to Action, so the awaited operation completes at its
            // first await; the collection is refilled later and callers cannot rely on it being
            // updated when this method returns.
            await Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(async () =>
            {
                uint syncCount = await SyncWrapper.Instance.GetSyncListCount();
                List<SyncDataModel> newItems = new List<SyncDataModel>();

                // A count of uint.MaxValue is treated as a failed query; the existing list is left
                // unchanged.
                if (syncCount == uint.MaxValue)
                    return;

                for (uint i = 0; i < syncCount; i++)
                {
                    SyncDataModel sync = await SyncWrapper.Instance.LoadSync(i);
                    // Entries reported with this placeholder path are removed from the engine
                    // instead of being shown.
                    if (sync.RemoteFolderPath != "/Invalid/Path")
                    {
                        newItems.Add(sync);
                    }
                    else
                    {
                        SyncWrapper.Instance.DeleteSync(sync.SyncId);
                    }
                }

                // Items are gathered first and swapped in under the lock, so the bound collection
                // is cleared and refilled in one step, with no awaits in between.
                lock (this)
                {
                    SyncCollection.Clear();
                    foreach (var sync in newItems)
                    {
                        SyncCollection.Add(sync);
                    }

                    UpdateFolderLists();
                }
            }));
        }

        /// <summary>
        /// Writes three pipe-terminated lists; for "C:\A" in ToCloud mode and "D:\B" in another
        /// one-way mode, Folders gets "C:\A|", AllFolders "C:\A|D:\B|", and RemoteFolders lists
        /// both remote paths the same way.
        /// </summary>
        static public void UpdateFolderLists()
        {
            StringBuilder syncParentFolders = new StringBuilder();
            StringBuilder allSyncParentFolders = new StringBuilder();
            StringBuilder allSyncParentFoldersRemote = new StringBuilder();

            if (SyncCollection.Count > 0)
            {
                foreach (var sync in SyncCollection)
                {
                    // Only syncs that upload local changes, ToCloud or TwoWay, go into the Folders
                    // list.
                    if (sync.Mode == SyncMode.ToCloud || sync.Mode == SyncMode.TwoWay)
                    {
                        syncParentFolders.Append(sync.LocalFolderPath + "|");
                    }

                    allSyncParentFolders.Append(sync.LocalFolderPath + "|");
                    allSyncParentFoldersRemote.Append(sync.RemoteFolderPath + "|");
                }
            }

            // Written even when there are no syncs, so an empty list overwrites stale values with
            // empty strings.
            RegistryHelper.SetRegistryCurrentUser("Software\\briviTec\\AppPFolders", "Folders", syncParentFolders.ToString());
            RegistryHelper.SetRegistryCurrentUser("Software\\briviTec\\AppPFolders", "AllFolders", allSyncParentFolders.ToString());
            RegistryHelper.SetRegistryCurrentUser("Software\\briviTec\\AppPFolders", "RemoteFolders", allSyncParentFoldersRemote.ToString());
        }

        /// <summary>
        /// Deletes every sync in the engine and blanks the registry lists, but leaves
        /// SyncCollection itself unchanged until the next LoadSyncCollection.
        /// </summary>
        public void ClearSyncCollection()
        {
            foreach (var sync in SyncCollection)
            {
                SyncWrapper.Instance.DeleteSync(sync.SyncId);
            }

            RegistryHelper.SetRegistryCurrentUser("Software\\briviTec\\AppPFolders", "Folders", "");
            RegistryHelper.SetRegistryCurrentUser("Software\\briviTec\\AppPFolders", "AllFolders", "");
            RegistryHelper.SetRegistryCurrentUser("Software\\briviTec\\AppPFolders", "RemoteFolders", "");
        }

        /// <summary>
        /// Resets the tree to a single expanded root at "/" with depth 0; its children load on
        /// demand through LoadChildren.
        /// </summary>
        public void LoadRemoteFolderTree()
        {
            RemoteFolder.Clear();
            Folder root = new Folder("briviTec", "/", null, 0);
            root.IsExpanded = true;
            RemoteFolder.Add(root);
        }

        #endregion

        /// <summary>
        /// Replaces the pending sync: a path starting with "/" is taken as remote, anything else as
        /// local, and both cases default to TwoWay.
        /// </summary>
        internal void PrepareNewSync(string item)
        {
            newSync = new SyncDataModel();
            if (item.StartsWith("/"))
            {
                newSync.RemoteFolderPath = item;
                // The name is the text after the last slash: "/A/B" gives idx 3 and name "B"; for
                // "/" idx is 1 and the length is 1, so no name is set.
                int idx = item.LastIndexOf('/') + 1;
                if (idx > 0 && item.Length > idx)
                    newSync.RemoteFolderName = item.Substring(idx);
                newSync.Mode = SyncMode.TwoWay;
            }
            else
            {
                // A local item also gets a suggested remote folder of the same name directly under
                // the root, as in HandleSetLocalPathCommand.
                newSync.LocalFolderPath = item;
                newSync.LocalFolderName = SyncWrapper.Instance.GetFolderName(item, "\\");
                newSync.RemoteFolderPath = "/" + newSync.LocalFolderName;
                newSync.RemoteFolderName = newSync.LocalFolderName;
                newSync.Mode = SyncMode.TwoWay;
            }
        }
    }
}
