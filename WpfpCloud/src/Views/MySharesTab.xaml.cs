/*
 * Handles clicks, context menus and sorting on a data grid of shares, and sends each action to
 * view models reached through NotifyIconViewModel.AppVM. The Loaded handlers for each cell attach
 * mouse bindings. Their commands capture the cell and read its row's DataContext only when the
 * gesture fires. A double-click does one of three things: it opens a folder or crypto share
 * locally through SyncWrapper or remotely through OpenFolderInMypCloud, reveals the remote folder
 * that holds a file, or previews the download link for any other share type. Sorting replaces the
 * grid's own sorting: it toggles the direction and installs a custom comparer on the grid's
 * default collection view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using log4net;
using WpfpCloud.Common;
using WpfpCloud.Helpers;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    public partial class MySharesTab : UserControl
    {
        /// <summary>
        /// Per-class logger, named after the declaring type obtained through reflection.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public MySharesTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Attaches a left double-click binding to each grid cell as it loads; the command holds
        /// the sender, so the row data is resolved at click time.
        /// </summary>
        private void CellLoaded(object sender, RoutedEventArgs e)
        {
            // get the cell that was just loaded and add the input binding
            var cell = sender as DataGridCell;
            cell.InputBindings.Add(
              new MouseBinding(
                this.TextBlockDoubleClickCommand(sender),
                new MouseGesture()
                {
                    MouseAction = MouseAction.LeftDoubleClick
                }
              )
            );
        }

        /// <summary>
        /// Same pattern as CellLoaded, but for a single left click, which leads to the edit window.
        /// </summary>
        private void CellLoadedSingleClick(object sender, RoutedEventArgs e)
        {
            // get the cell that was just loaded and add the input binding
            var cell = sender as DataGridCell;
            cell.InputBindings.Add(
              new MouseBinding(
                this.TextBlockClickCommand(sender),
                new MouseGesture()
                {
                    MouseAction = MouseAction.LeftClick
                }
              )
            );
        }

        /// <summary>
        /// Builds a command that can always run; it treats the cell's DataContext as a
        /// ShareDataModel and opens the edit window for its ShareId.
        /// </summary>
        private ICommand TextBlockClickCommand(object sender)
        {
            return new DelegateCommand()
            {
                CommandAction = () =>
                {
                    var cell = sender as DataGridCell;
                    var share = cell.DataContext as ShareDataModel;
                    NotifyIconViewModel.AppVM.SharesVM.HandleOpenEditWindowCommand(share.ShareId);
                },
                CanExecuteFunc = () =>
                {
                    return true;
                }
            };
        }

        /// <summary>
        /// Builds the double-click command; it expects the row to be a MyShareModel and branches on
        /// ShareType to decide where the share is shown.
        /// </summary>
        private ICommand TextBlockDoubleClickCommand(object sender)
        {
            return new DelegateCommand()
            {
                CommandAction = async () =>
                {
                    var cell = sender as DataGridCell;
                    var share = cell.DataContext as MyShareModel;

                    // A row of another type casts to null here, and the user is shown a localized
                    // error.
                    if (share == null)
                    {
                        if (System.Windows.MessageBox.Show(SettingsViewModel.GetLanguageResource("Unable to load selected share"),
                            SettingsViewModel.GetLanguageResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error)
                            == MessageBoxResult.OK)
                        {
                            return;
                        }
                    }

                    // Folder and crypto shares both name their target by FolderId and go through
                    // the same lookup, trying the local folder first and then the remote one.
                    if (share.ShareType == MySharesTypeEnum.FOLDER ||
                        share.ShareType == MySharesTypeEnum.CRYPTO_SHARE)
                    {
                        await OpenFolderInDrive(share.FolderId);
                    }
                    else if (share.ShareType == MySharesTypeEnum.FILE)
                    {
                        // For file shares, FolderId is passed as the file id, and the result is
                        // the remote path of the folder that holds the file; null or empty means
                        // it cannot be located.
                        string containingFolderPath = await SyncWrapper.Instance.GetRemoteFolderPathByFileId(share.FolderId);
                        if (string.IsNullOrEmpty(containingFolderPath))
                        {
                            System.Windows.MessageBox.Show(SettingsViewModel.GetLanguageResource("Unable to load selected file in Drive"),
                                           SettingsViewModel.GetLanguageResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        try
                        {
                            // Opening the location may throw; only the message is logged, with no
                            // dialog.
                            ProcessStartHelper.OpenFileLocation(containingFolderPath);
                        }
                        catch (Exception e)
                        {
                            NotifyIconViewModel.log.Error(e.Message);
                        }
                    }
                    else
                    {
                        // Any other share type is treated as a link: the download link is handed
                        // over through LinksVM.NewLink, then the preview command runs with a null
                        // parameter.
                        NotifyIconViewModel.AppVM.LinksVM.NewLink = share.DownloadLink;
                        NotifyIconViewModel.AppVM.LinksVM.HandleOpenPreviewDownloadLinkWindowCommand(null);
                    }

                },
                CanExecuteFunc = () =>
                {
                    return true;
                }
            };
        }

        /// <summary>
        /// Opens a share folder locally when the sync service is running and knows a local path;
        /// otherwise it opens the folder remotely.
        /// </summary>
        private static async Task OpenFolderInDrive(ulong folderId)
        {
            if (await SyncWrapper.Instance.IsFSStarted())
            {
                string localFolderPath = string.Empty;

                localFolderPath = await SyncWrapper.Instance.GetFolderPathByIdAsync(folderId);

                // An empty path means the sync service has no local copy of this folder.
                if (!string.IsNullOrEmpty(localFolderPath))
                {
                    try
                    {
                        ProcessStartHelper.OpenFileLocation(localFolderPath);
                    }
                    catch (Exception e)
                    {
                        // If the local folder fails to open, a dialog reports it and the method
                        // ends without falling back to the remote view.
                        if (System.Windows.MessageBox.Show(SettingsViewModel.GetLanguageResource("Unable to open briviTec Drive local folder"),
                                   SettingsViewModel.GetLanguageResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error)
                                   == MessageBoxResult.OK)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // An encrypted folder cannot be opened while crypto is not started, so the
                    // user is asked to unlock it, and the callback reruns this method for the same
                    // id.
                    if (await SyncWrapper.Instance.GetIsEncryptedByFolderId(folderId) &&
                        !SyncWrapper.Instance.IsCryptoStarted())
                    {
                        NotifyIconViewModel.AppVM.CryptoShareVM.ShowUnlockCryptoMessage(() =>
                        {
                            OpenFolderInDrive(folderId);
                        });
                        return;
                    }
                    // A folder with no local path opens remotely, unless it is encrypted and
                    // crypto is stopped.
                    await NotifyIconViewModel.OpenFolderInMypCloud(folderId);
                }
            }
            else
            {
                // When the sync service is not started, no local lookup is tried.
                await NotifyIconViewModel.OpenFolderInMypCloud(folderId);
            }

        }

        /// <summary>
        /// Dispatches context menu actions by the MenuItem's Name: Share opens the invite window,
        /// and Download or Upload copies the matching link for the row's MyShareModel.
        /// </summary>
        private void OnMenuItemClick(object sender, RoutedEventArgs e)
        {
            MyShareModel share = (e.Source as MenuItem).DataContext as MyShareModel;
            MenuItem mi = e.Source as MenuItem;
            if (mi.Name == "Share")
            {
                NotifyIconViewModel.AppVM.SharesVM.HandleOpenInviteWindowCommand(share);
            }
            if (mi.Name == "Download")
            {
                NotifyIconViewModel.AppVM.SharesVM.HandleCopyDownloadLinkCommand(share);
            }
            if (mi.Name == "Upload")
            {
                NotifyIconViewModel.AppVM.SharesVM.HandleCopyUploadLinkCommand(share);
            }
        }

        /// <summary>
        /// Shows a share's permissions as check marks on the first two menu items, then disables
        /// the menu so they only display.
        /// </summary>
        private void ContextMenu_Loaded(object sender, RoutedEventArgs e)
        {
            ShareDataModel share = (e.Source as ContextMenu).DataContext as ShareDataModel;
            var contextMenu = e.Source as ContextMenu;
            if (share == null)
            {
                return;
            }
            // Any one of the create, modify or delete rights checks the second item, so CanModify
            // alone gives Items[1] checked; only when all three are false is Items[0] checked.
            if (share.CanCreate || share.CanModify || share.CanDelete)
            {
                (contextMenu.Items[0] as MenuItem).IsChecked = false;
                (contextMenu.Items[1] as MenuItem).IsChecked = true;
            }
            else
            {
                (contextMenu.Items[0] as MenuItem).IsChecked = true;
                (contextMenu.Items[1] as MenuItem).IsChecked = false;
            }
            contextMenu.IsEnabled = false;
        }

        private void MySharesGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            var sortableColumn = e.Column;
            var dataGrid = sender as DataGrid;

            if (sortableColumn == null || dataGrid == null) return;

            IComparer comparer = null;
            // Marking the event handled keeps the DataGrid from applying its own sort
            // descriptions.
            e.Handled = true;
            // The direction toggles from the column's current state: Descending becomes Ascending,
            // while Ascending or unsorted (null) becomes Descending, so the first click on a
            // column sorts descending.
            ListSortDirection newDir = sortableColumn.SortDirection == ListSortDirection.Descending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            sortableColumn.SortDirection = newDir;

            // The cast requires the default view of the ItemsSource to be a ListCollectionView,
            // the type that offers CustomSort.
            var view = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);

            // The comparer depends only on the direction, not on which column was clicked.
            comparer = new ShareNamesSorter(newDir);

            view.CustomSort = comparer;

            return;
        }
    }
}
