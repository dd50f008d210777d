/*
 * Builds a list of folder pairs to sync, lets the user edit it, and registers the selected pairs
 * with the sync engine. A batch starts either from AddMultiSyncCommand, which takes folder paths
 * from command-line style arguments, or from manual add and edit dialogs.
 * LoadRequestedSincCollection turns the requested paths into SyncDataModel entries in the static
 * SyncCollection. The add, edit, picker and create-folder commands all work on the shared static
 * NewSync draft, opening child windows with this view model as their DataContext.
 * HandleSaveCommand then creates each selected pair remotely and locally through SyncWrapper,
 * clears the list and returns the main window to the sync view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using log4net.Config;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.Views;
using Folder = WpfpCloud.Models.Folder;
using Windows = WpfpCloud.Helpers.WindowHelper;

namespace WpfpCloud.ViewModels
{
    public class AddMultiSyncViewModel : ViewModelBase, IPageViewModel
    {
        /// <summary>
        /// Backing field for RequestedFolders; static, so every instance of this view model shares
        /// the same request list.
        /// </summary>
        public static List<string> requestedFolders;
        public ObservableCollection<Folder> remoteFolder;
        /// <summary>
        /// Backing field for SyncCollection; static, so the pending list survives across instances
        /// and is reached as AddMultiSyncViewModel.SyncCollection.
        /// </summary>
        public static ObservableCollection<SyncDataModel> syncCollection;
        /// <summary>
        /// Shared draft entry behind NewSync, filled by the add, edit and picker dialogs before
        /// HandleAddSyncSaveCommand moves it into SyncCollection.
        /// </summary>
        private static SyncDataModel newSync;
        /// <summary>
        /// Command fields below are created on first access of their property through ??= and
        /// reused afterwards.
        /// </summary>
        private ICommand? confirmCommand;
        private ICommand? cancelCommand;
        private ICommand? addCommand;
        private ICommand? editCommand;
        private ICommand? setLocalPathCommand;
        private ICommand? opentRemotePathPicker;

        private ICommand? remotePickupSaveCommand;
        private ICommand? remotePickupCancelCommand;
        private ICommand? remotePickupCreateFolderCommand;
        private ICommand? createRemoteFolderCommand;
        private ICommand? cancelCreateRemoteFolderCommand;

        private ICommand? addSyncSaveCommand;
        private ICommand? addSyncCancelCommand;

        public string Name => "Suggestions Menu";

        private bool _isButtonsEnabled = true;
        public AddMultiSyncViewModel()
        {

        }

        public bool IsButtonsEnabled
        {
            get { return _isButtonsEnabled; }
            set
            {
                // Raises PropertyChanged only on a real change, so setting the same value twice
                // notifies once.
                if (value != _isButtonsEnabled)
                {
                    _isButtonsEnabled = value;
                    OnPropertyChanged("IsButtonsEnabled");
                }
            }
        }
        /// <summary>
        /// Rebuilds SyncCollection from RequestedFolders. RequestedFolders must hold at least one
        /// entry, because the first entry alone decides whether every entry is read as a remote or
        /// a local path.
        /// </summary>
        public async Task LoadRequestedSincCollection()
        {
            NewSync.RemoteFolderPath = "";
            NewSync.LocalFolderPath = "";

            // Drops the previous batch so entries and ids start fresh.
            SyncCollection.Clear();
            
            // Gives the main sync list up to ten reload tries, 100 ms apart (about one second), so
            // the already-syncing checks below compare against loaded data; after that it goes on
            // even if the list is still empty.
            uint i = 0;
            //wait for sync is loaded
            while (SyncViewModel.SyncCollection.Count == 0 && i < 10)
            {
                i++;
                NotifyIconViewModel.AppVM.SyncVM.LoadSyncCollection();
                await Task.Delay(100);
            }
            // SyncIds for the new entries start at the current list size, which is zero right
            // after the Clear above, and rise by one per added entry.
            i = (uint)SyncCollection.Count;

            // A leading "/" marks remote paths; anything else is handled as a local folder path.
            if (RequestedFolders[0].StartsWith("/"))
            {
                //remote folder request
                foreach (string folder in RequestedFolders)
                {
                    // This local hides the static newSync field, so the shared NewSync draft is
                    // not touched by the loop.
                    SyncDataModel newSync = new SyncDataModel();

                    //avoid adding the same remote folder twice
                    if (SyncViewModel.SyncCollection.Count(s => s.RemoteFolderPath == folder) > 0)
                    {
                        string title = SettingsViewModel.GetLanguageResource("Error");
                        string message = SettingsViewModel.GetLanguageResource("Cannot add new sync Folder already syncing");
                        MessageHelper.Instance.ShowError(title, message + Environment.NewLine + folder);
                        continue;
                    }

                    // Silently skips a repeat of the same remote path within this batch.
                    if (SyncCollection.Count(s => s.RemoteFolderPath == folder) > 0)
                        continue;

                    newSync.RemoteFolderPath = folder;
                    string syncFolderLocalPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    // Maps the remote path under the user's Documents folder: "/Docs/Work" becomes
                    // "Docs\Work" and then Documents\Docs\Work.
                    string relativePath = newSync.RemoteFolderPath.Replace("/", "\\").Substring(1);
                    newSync.LocalFolderPath = System.IO.Path.Combine(syncFolderLocalPath, relativePath);
                    newSync.LocalFolderName = SyncWrapper.Instance.GetFolderName(newSync.LocalFolderPath, "\\");
                    newSync.RemoteFolderName = newSync.LocalFolderName;
                    newSync.Mode = SyncMode.TwoWay;
                    // Ids are taken only for entries actually added, so they stay consecutive.
                    newSync.SyncId = i++;
                    newSync.IsSelected = true;
                    SyncCollection.Add(newSync);
                }
            }
            else
            {
                //local folder request
                foreach (string folder in RequestedFolders)
                {
                    SyncDataModel newSync = new SyncDataModel();

                    //avoid adding a local folder that is already syncing
                    if (SyncViewModel.SyncCollection.Count(s => s.LocalFolderPath == folder) > 0)
                    {
                        string title = SettingsViewModel.GetLanguageResource("Error");
                        string message = SettingsViewModel.GetLanguageResource("Cannot add new sync Folder already syncing");
                        MessageHelper.Instance.ShowError(title, message + Environment.NewLine + folder);
                        continue;
                    }

                    if (SyncCollection.Count(s => s.LocalFolderPath == folder) > 0)
                        continue;

                    newSync.LocalFolderPath = folder;
                    newSync.LocalFolderName = SyncWrapper.Instance.GetFolderName(folder, "\\");
                    //default remote path is / + local folder name, check if remote path is already taken, in this case add a suffix
                    newSync.RemoteFolderPath = "/" + newSync.LocalFolderName;
                    if (SyncCollection.Count(s => s.RemoteFolderPath == newSync.RemoteFolderPath) > 0)
                    {
                        int suf = 2;
                        newSync.RemoteFolderPath = "/" + newSync.LocalFolderName + " (" + suf + ")";
                        //avoid name overloading
                        while (SyncCollection.Count(s => s.RemoteFolderPath == newSync.RemoteFolderPath) > 0)
                        {
                            suf++;
                            newSync.RemoteFolderPath = "/" + newSync.LocalFolderName + " (" + suf + ")";
                        }
                    }
                    // The remote name copies the local folder name without the suffix, so only
                    // RemoteFolderPath tells such entries apart.
                    newSync.RemoteFolderName = newSync.LocalFolderName;
                    newSync.Mode = SyncMode.TwoWay;
                    newSync.SyncId = i++;
                    newSync.IsSelected = true;
                    SyncCollection.Add(newSync);
                }
            }
            // Leaves the next free id in the draft, so a later manual add does not collide with
            // the ids just assigned.
            NewSync.SyncId = i;
        }
        public static List<string> RequestedFolders
        {
            get
            {
                if (requestedFolders == null)
                {
                    requestedFolders = new List<string>();
                }
                return requestedFolders;
            }
            // Copies the items into the existing list instead of replacing it, so the static list
            // keeps its identity.
            set
            {
                if (requestedFolders == null)
                {
                    requestedFolders = new List<string>();
                }
                requestedFolders.Clear();
                foreach (string sel in value)
                {
                    requestedFolders.Add(sel);
                }
            }
        }
      
        public ObservableCollection<Folder> RemoteFolder
        {
            get
            {
                if (remoteFolder == null)
                {
                    remoteFolder = new ObservableCollection<Folder>();
                }
                return remoteFolder;
            }
            // Refills the existing collection rather than swapping it, so a view bound to
            // RemoteFolder keeps getting change notifications.
            set
            {
                if (remoteFolder == null)
                {
                    remoteFolder = new ObservableCollection<Folder>();
                }
                remoteFolder.Clear();
                foreach (Folder sel in value)
                {
                    remoteFolder.Add(sel);
                }
            }
        }

        public static ObservableCollection<SyncDataModel> SyncCollection
        {
            get
            {
                if (syncCollection == null)
                {
                    syncCollection = new ObservableCollection<SyncDataModel>();
                }
                return syncCollection;
            }
            // Same copy-in approach as RemoteFolder, keeping the one static ObservableCollection
            // that views are bound to.
            set
            {
                if (syncCollection == null)
                {
                    syncCollection = new ObservableCollection<SyncDataModel>();
                }
                syncCollection.Clear();
                foreach (SyncDataModel sel in value)
                {
                    syncCollection.Add(sel);
                }
            }
        }
        /// <summary>
        /// The getter creates an empty draft on demand; the setter replaces it and notifies, which
        /// the add and save handlers rely on to reset the dialog.
        /// </summary>
        public SyncDataModel NewSync
        {
            get
            {
                if (newSync == null)
                {
                    newSync = new SyncDataModel();
                }
                return newSync;
            }
            set
            {
                newSync = value;
                OnPropertyChanged("NewSync");
            }
        }
        /// <summary>
        /// Resets the picker tree to a single expanded root node for "/"; its children are filled
        /// later through Folder.LoadChildren.
        /// </summary>
        public void LoadRemoteFolderTree()
        {
            lock (this)
            {
                RemoteFolder.Clear();
                Folder root = new Folder("briviTec", "/");
                root.IsExpanded = true;
                RemoteFolder.Add(root);
            }
        }
        public event EventHandler ConfirmSuccess;
        /// <summary>
        /// Bound to the batch confirm button; runs HandleSaveCommand.
        /// </summary>
        public ICommand ConfirmCommand => confirmCommand ??= new RelayCommand(HandleSaveCommand);

        /**
        * Sync selected folders
        * */
        public async void HandleSaveCommand(object parameter)
        {
            // Buttons stay disabled for the whole async loop, so the batch cannot be started again
            // while it runs.
            IsButtonsEnabled = false;

            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            //only selected in list
            foreach (SyncDataModel sync in SyncCollection)
            {
                // Only ticked entries with both paths filled are registered; the rest are dropped
                // by the Clear further down.
                if (sync.IsSelected && !string.IsNullOrEmpty(sync.LocalFolderPath) && !string.IsNullOrEmpty(sync.RemoteFolderPath))
                {
                    // The remote folder is created before the sync is added; the loop then waits
                    // until the app status leaves Scanning so the new pair is not added mid-scan.
                    await SyncWrapper.Instance.CreateRemoteFolder(sync.remoteFolderPath, sb, 1024);
                    while (NotifyIconViewModel.AppVM.Status.Status == PStatusEnum.Scanning)
                    {
                        await Task.Delay(100);
                    }

                    if (!System.IO.Directory.Exists(sync.LocalFolderPath))
                    {
                        System.IO.Directory.CreateDirectory(sync.LocalFolderPath);
                    }
                    // A negative result from AddSyncDelayed means failure. The error code may not
                    // be set yet, so it is polled up to ten more times, 100 ms apart, while it
                    // still reads P_PSYNC_NO_ERROR; whatever it holds then is logged and handed to
                    // HandleError.
                    if (await SyncWrapper.Instance.AddSyncDelayed(sync.localFolderPath, sync.remoteFolderPath, (uint)sync.Mode) < 0)
                    {
                        await Task.Delay(100);
                        PErrorEnum status = (PErrorEnum)await SyncWrapper.Instance.GetLastError();
                        int i = 0;
                        while (status == PErrorEnum.P_PSYNC_NO_ERROR && i++ < 10)
                        {
                            await Task.Delay(100);
                            status = (PErrorEnum)await SyncWrapper.Instance.GetLastError();
                        }
                        log.Error(status);
                        SyncWrapper.Instance.HandleError(status);
                    }
                }
            }
            if (NewSync != null)
            {
                NewSync.RemoteFolderPath = "";
                NewSync.LocalFolderPath = "";
            }

            // After the save the pending list is emptied whether each pair succeeded or not.
            SyncCollection.Clear();

            //clear startup args after add sync gives warning popup
            if (App.startArgs != null)
            {
                // Empties the startup arguments in place, keeping their length, so they are not
                // acted on again.
                Array.Clear(App.startArgs, 0, App.startArgs.Length);
            }
            IsButtonsEnabled = true;

            // Reloads the main sync list so the newly added pairs show up before the view switches
            // back to it.
            NotifyIconViewModel.AppVM.SyncVM.LoadSyncCollection();
            CloseWindowAndNavigate(parameter);
        }

        public ICommand CancelCommand => cancelCommand ??= new RelayCommand(HandleCancelCommand);
        /// <summary>
        /// Throws away the batch and the draft without syncing anything, then closes the same way
        /// as a save.
        /// </summary>
        public void HandleCancelCommand(object parameter)
        {
            NewSync.RemoteFolderPath = "";
            NewSync.LocalFolderPath = "";

            SyncCollection.Clear();

            if (App.startArgs != null)
            {
                Array.Clear(App.startArgs, 0, App.startArgs.Length);
            }
            CloseWindowAndNavigate(parameter);
        }

        /// <summary>
        /// Expects the view's UserControl as parameter and closes its host window if it has one;
        /// the main view is switched to SyncVM either way, and any exception is only logged.
        /// </summary>
        private static void CloseWindowAndNavigate(object parameter)
        {
            try
            {
                UserControl? currentUserControl = parameter as UserControl;
                if (currentUserControl != null)
                {
                    Window? window = Window.GetWindow(currentUserControl);
                    if (window != null) window.Close();
                }
                NotifyIconViewModel.AppVM.HandleChangeViewModelCommand(NotifyIconViewModel.AppVM.SyncVM);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }
        public ICommand AddCommand => addCommand ??= new RelayCommand(HandleAddCommand);

        /// <summary>
        /// Opens the single-pair dialog for a new entry. Ids from LoadRequestedSincCollection and
        /// HandleAddSyncSaveCommand run 0 to Count-1, so an id equal to Count matches no entry and
        /// the save handler treats the draft as new.
        /// </summary>
        public void HandleAddCommand(object parameter)
        {
            Window? window = new AddNewSyncWindow();
            NewSync = new SyncDataModel();
            NewSync.SyncId = (uint)SyncCollection.Count;
            window.DataContext = this;
            Windows.Instance.ShowWindowHelper(window, Application.Current.MainWindow);
        }
        public ICommand EditCommand => editCommand ??= new RelayCommand(HandleEditCommand);

        /// <summary>
        /// The parameter is the SyncId of a listed entry. Its id and paths are copied into the
        /// draft, so HandleAddSyncSaveCommand finds the same id and writes the edited paths back
        /// instead of adding an entry.
        /// </summary>
        public void HandleEditCommand(object parameter)
        {
            uint syncId = (uint)parameter;

            if (parameter != null)
            {
                NewSync.SyncId = SyncCollection.Where(sync => syncId == sync.SyncId).FirstOrDefault().SyncId;
                NewSync.RemoteFolderPath = SyncCollection.Where(sync => syncId == sync.SyncId).FirstOrDefault().RemoteFolderPath;
                NewSync.LocalFolderPath = SyncCollection.Where(sync => syncId == sync.SyncId).FirstOrDefault().LocalFolderPath;
            }

            Window window = new AddNewSyncWindow();
            window.DataContext = this;
            Windows.Instance.ShowWindowHelper(window, Application.Current.MainWindow);
        }

        public ICommand SetLocalPathCommand => setLocalPathCommand ??= new RelayCommand(HandleSetLocalPathCommand);
        /// <summary>
        /// Opens a folder browser at the draft's current local path; on OK the path is stored, and
        /// an empty remote path is filled with "/" plus the folder name, e.g. C:\Data\Photos gives
        /// "/Photos".
        /// </summary>
        private void HandleSetLocalPathCommand(object parameter)
        {
            try
            {
                Ookii.Dialogs.Wpf.VistaFolderBrowserDialog dialog = new Ookii.Dialogs.Wpf.VistaFolderBrowserDialog()
                {
                    RootFolder = Environment.SpecialFolder.MyComputer,
                    SelectedPath = NewSync.LocalFolderPath
                };
                var result = dialog.ShowDialog();
                string filename = dialog.SelectedPath!;
                // A cancelled dialog returns false, so the draft keeps its old local path.
                if (result.GetValueOrDefault())
                {
                    NewSync.LocalFolderPath = filename;

                    if (string.IsNullOrEmpty(NewSync.RemoteFolderPath))
                    {
                        NewSync.LocalFolderName = SyncWrapper.Instance.GetFolderName(NewSync.LocalFolderPath, "\\");
                        NewSync.RemoteFolderPath = "/" + newSync.LocalFolderName;
                    }
                }
            }
            catch (Exception Ex)
            {
                log.Error(Ex.ToString());
                string title = SettingsViewModel.GetLanguageResource("Error");
                string message = SettingsViewModel.GetLanguageResource("Error setting local path");
                MessageHelper.Instance.ShowError(title, message);
            }
        }
        public ICommand OpentRemotePathPicker => opentRemotePathPicker ??= new RelayCommand(HandleOpentRemotePathPicker);

        /// <summary>
        /// Rebuilds the tree from its root each time the picker opens, then shows the picker as a
        /// dialog owned by the AddNewSyncWindow passed in.
        /// </summary>
        private void HandleOpentRemotePathPicker(object parameter)
        {
            LoadRemoteFolderTree();
            Window? modalWindow = parameter as AddNewSyncWindow;
            Window window = new RemotePickerWindow();
            window.DataContext = this;
            Windows.Instance.ShowDialog(window, modalWindow);
        }

        public ICommand RemotePickupSaveCommand => remotePickupSaveCommand ??= new RelayCommand(HandleRemotePickupSaveCommand);
        /// <summary>
        /// Reads the selection straight from the open picker's "treeView" element; with no
        /// selection the remote path falls back to the root "/".
        /// </summary>
        private void HandleRemotePickupSaveCommand(object parameter)
        {
            Window? window = Application.Current.Windows.OfType<RemotePickerWindow>().FirstOrDefault();
            TreeView treeView = window.FindName("treeView") as TreeView;
            if (treeView != null && treeView.SelectedItem != null)
            {
                Folder node = treeView.SelectedItem as Folder;
                NewSync.RemoteFolderPath = node.FullPath;
            }
            else
            {
                NewSync.RemoteFolderPath = "/";
            }
            if (window != null)
                window.Close();
        }
        public ICommand RemotePickupCancelCommand => remotePickupCancelCommand ??= new RelayCommand(HandleRemotePickupCancelCommand);
        private void HandleRemotePickupCancelCommand(object parameter)
        {
            Window? currentWindow = parameter as RemotePickerWindow;
            if (currentWindow != null)
                currentWindow.Close();
        }


        public ICommand RemotePickupCreateFolderCommand => remotePickupCreateFolderCommand ??= new RelayCommand(HandleRemotePickupCreateFolderCommand);
        /// <summary>
        /// Stores the parent folder (root "/" when none is given) in the draft before opening the
        /// name dialog; HandleCreateRemoteFolderCommand builds the new path from that value.
        /// </summary>
        private void HandleRemotePickupCreateFolderCommand(object parameter)
        {
            Folder node = parameter as Folder;
            if (node == null)
            {
                NewSync.RemoteFolderPath = "/";
            }
            else
            {
                NewSync.RemoteFolderPath = node.FullPath;
            }
            Window? modalWindow = Application.Current.Windows.OfType<RemotePickerWindow>().FirstOrDefault();
            Window window = new CreateRemoteFolderWindow();
            window.DataContext = this;
            Windows.Instance.ShowDialog(window, modalWindow);
        }
        public ICommand CreateRemoteFolderCommand => createRemoteFolderCommand ??= new RelayCommand(HandleCreateRemoteFolderCommand);
        /// <summary>
        /// The parameter is the typed folder name, trimmed. With parent "/" and name "New" the path
        /// is "/New"; with parent "/Docs" it is "/Docs/New". The path goes to SyncWrapper as UTF-8
        /// bytes.
        /// </summary>
        private async void HandleCreateRemoteFolderCommand(object parameter)
        {
            string foldername = parameter.ToString().Trim();

            System.Text.StringBuilder err = new System.Text.StringBuilder(1024);
            string currentPath;
            if (NewSync.RemoteFolderPath == "/")
                currentPath = "/" + foldername;
            else
                currentPath = NewSync.RemoteFolderPath + "/" + foldername;
            int res = await SyncWrapper.Instance.CreateRemoteFolder(System.Text.Encoding.UTF8.GetBytes(currentPath), err, 1024);
            Window? currentWindow = Application.Current.Windows.OfType<CreateRemoteFolderWindow>().FirstOrDefault();
            // When CheckBadLoginToken returns a positive value the draft falls back to "/" and the
            // method returns at once, leaving the name dialog open.
            if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0)
            {
                NewSync.RemoteFolderPath = "/";
                return;
            }
            NewSync.RemoteFolderPath = currentPath;

            Window modalWindow = Application.Current.Windows.OfType<RemotePickerWindow>().FirstOrDefault();
            // Refreshes the picker tree only while both the picker and the name dialog are open.
            if (modalWindow != null && currentWindow != null)
            {
                TreeView? treeView = modalWindow.FindName("treeView") as TreeView;

                if (treeView != null)
                {
                    Folder? parentFolder;
                    // Reloads the selected folder's children, or those of the first top-level item
                    // when nothing is selected, so the new folder appears.
                    if (treeView.SelectedItem != null && treeView.SelectedItem is Folder)
                    {
                        parentFolder = treeView.SelectedItem as Folder;
                    }
                    else
                    {
                        parentFolder = treeView.Items.GetItemAt(0) as Folder;
                    }

                    if (parentFolder != null)
                    {
                        await parentFolder.LoadChildren();
                        parentFolder.IsExpanded = true;
                        // Selects the created folder by matching its FullPath against the new
                        // remote path.
                        Folder? created = parentFolder.Children.FirstOrDefault(f => f.FullPath == NewSync.RemoteFolderPath);
                        if (created != null && !string.IsNullOrEmpty(created.FullPath))
                        {
                            created.IsSelected = true;
                        }
                    }
                }
            }
            if (currentWindow != null)
                currentWindow.Close();
        }
        public ICommand CancelCreateRemoteFolderCommand => cancelCreateRemoteFolderCommand ??= new RelayCommand(HandleCancelCreateRemoteFolderCommand);
        private void HandleCancelCreateRemoteFolderCommand(object parameter)
        {
            Window currentWindow = Application.Current.Windows.OfType<CreateRemoteFolderWindow>().FirstOrDefault();
            if (currentWindow != null)
                currentWindow.Close();
        }

        public ICommand AddSyncSaveCommand => addSyncSaveCommand ??= new RelayCommand(HandleAddSyncSaveCommand);
        /// <summary>
        /// Validates the draft, then either edits an existing entry or adds a new one. Empty local
        /// or remote paths show an info message and return with the dialog still open.
        /// </summary>
        public async void HandleAddSyncSaveCommand(object parameter)
        {
            string title = string.Empty;
            string message = string.Empty;
            if (string.IsNullOrEmpty(NewSync.LocalFolderPath))
            {
                title = SettingsViewModel.GetLanguageResource("Local Folder Path");
                message = SettingsViewModel.GetLanguageResource("Local folder path should not be empty");
                await MessageHelper.Instance.ShowInfo(title, message);
                return;
            }

            if (string.IsNullOrEmpty(NewSync.RemoteFolderPath))
            {
                title = SettingsViewModel.GetLanguageResource("Remote Folder Path");
                message = SettingsViewModel.GetLanguageResource("Remote folder path should not be empty");

                await MessageHelper.Instance.ShowInfo(title, message);
                return;
            }

            //edit
            if (AddMultiSyncViewModel.SyncCollection.Any(sync => sync.SyncId == NewSync.SyncId))
            {
                AddMultiSyncViewModel.SyncCollection.Where(sync => sync.SyncId == NewSync.SyncId).FirstOrDefault().RemoteFolderPath = NewSync.RemoteFolderPath;
                AddMultiSyncViewModel.SyncCollection.Where(sync => sync.SyncId == NewSync.SyncId).FirstOrDefault().LocalFolderPath = NewSync.LocalFolderPath;

            }
            //new
            else
            {
                //avoid adding a local folder that is already syncing
                if (SyncViewModel.SyncCollection.Count(s => s.LocalFolderPath == NewSync.LocalFolderPath) > 0)
                {
                    title = SettingsViewModel.GetLanguageResource("Error");
                    message = SettingsViewModel.GetLanguageResource("Cannot add new sync Folder already syncing");
                    await MessageHelper.Instance.ShowError(title,message + Environment.NewLine + NewSync.LocalFolderPath);
                }
                //avoid adding the same local folder twice
                else if (SyncCollection.Count(s => s.LocalFolderPath == NewSync.LocalFolderPath) > 0)
                {
                    title = SettingsViewModel.GetLanguageResource("Error");
                    message = SettingsViewModel.GetLanguageResource("Local folder is already in list");
                    await MessageHelper.Instance.ShowError(title, message + Environment.NewLine + NewSync.LocalFolderPath);
                }
                else
                {
                    // The new entry takes the current list size as its id, keeping ids
                    // consecutive.
                    NewSync.SyncId = (uint)SyncCollection.Count();
                    NewSync.IsSelected = true;
                    SyncCollection.Add(NewSync);
                }
            }
            // A fresh draft with the next free id replaces the saved one, so later edits in the
            // dialog do not change the entry just stored.
            NewSync = new SyncDataModel();
            NewSync.SyncId = (uint)SyncCollection.Count;
            Window? currentWindow = parameter as AddNewSyncWindow;
            if (currentWindow != null)
                currentWindow.Close();
            NewSync.RemoteFolderPath = "";
            NewSync.LocalFolderPath = "";
        }
        public ICommand AddSyncCancelCommand => addSyncCancelCommand ??= new RelayCommand(HandleAddSyncCancelCommand);
        /// <summary>
        /// Closes the dialog and blanks the draft's paths; its SyncId is kept.
        /// </summary>
        public void HandleAddSyncCancelCommand(object parameter)
        {
            Window? currentWindow = parameter as AddNewSyncWindow;
            if (currentWindow != null)
                currentWindow.Close();
            NewSync.RemoteFolderPath = "";
            NewSync.LocalFolderPath = "";
        }
        /// <summary>
        /// The first argument is skipped and the rest become the requested folders.
        /// LoadRequestedSincCollection is not awaited, so this returns before the list is filled.
        /// </summary>
        internal void AddMultiSyncCommand(string[] commandArgs)
        {
            RequestedFolders.Clear();
            for (var arg = 1; arg < commandArgs.Length; arg++)
            {
                RequestedFolders.Add(commandArgs[arg]);
            }
            LoadRequestedSincCollection();
        }

        /// <summary>
        /// One logger named after this class, shared by all instances and by the static
        /// CloseWindowAndNavigate.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
