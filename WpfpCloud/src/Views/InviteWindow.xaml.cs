/*
 * Code-behind for a window that lists the user's shares in a grid and lets a permission level be
 * picked from menus. There are three levels: manage; edit, where create, delete, edit and modify
 * are all true; and read, where all of them are false. ContextMenu_Loaded stores the row under the
 * menu in the static CurrentShare and checks the matching item. OnMenuItemClick then changes that
 * same share and sends it to the server, so the menu must load before an item is clicked. A
 * separate path builds a fresh pending new share and shows its level on the SetRead, SetEdit and
 * SetManage items.
 */
namespace WpfpCloud.Views
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using log4net;
    using WpfpCloud.Common;
    using WpfpCloud.Models;
    using WpfpCloud.ViewModels;

    /// <summary>
    /// Interaction logic for InviteWindow.xaml.
    /// </summary>
    public partial class InviteWindow : Window
    {
        /// <summary>
        /// The current share.
        /// </summary>
        public static ShareDataModel currentShare;
        /// <summary>
        /// Points to the last InviteWindow constructed; each constructor call overwrites it.
        /// </summary>
        public static InviteWindow current;

        /// <summary>
        /// Wraps the static field, so every InviteWindow instance sees one selected share;
        /// ContextMenu_Loaded writes it and OnMenuItemClick reads it.
        /// </summary>
        public static ShareDataModel CurrentShare
        {
            get => InviteWindow.currentShare;
            set => InviteWindow.currentShare = value;
        }

        public InviteWindow()
        {
            this.InitializeComponent();
            // The initial descending sort is attached in InviteWindow_Loaded.
            this.Loaded += this.InviteWindow_Loaded;
            current = this;
        }

        private void InviteWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Assumes the resource exists and its view is a ListCollectionView; only a null View
            // is checked.
            var view = (ListCollectionView)((CollectionViewSource)this.Resources["MyItemsViewSource"]).View;
            if (view != null)
            {
                view.CustomSort = new ShareNamesSorter(ListSortDirection.Descending);
            }
        }

        /// <summary>
        /// Called when [menu item click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private async void OnMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The grid stays disabled while the server call is awaited, so another row change
            // cannot start meanwhile.
            this.MySharesGrid.IsEnabled = false;
            if (e.Source is MenuItem item)
            {
                // Both edit and manage grant the four basic flags; only SetManage also sets
                // CanManage, so any other item name means read-only.
                var allowEdit = item.Name == "SetEdit" || item.Name == "SetManage";

                // With no selected share nothing is sent and the grid is just re-enabled below.
                if (CurrentShare != null)
                {
                    // Kept to be put back when the server does not take the change.
                    var old = new[] { CurrentShare.CanCreate, CurrentShare.CanDelete, CurrentShare.CanEdit, CurrentShare.CanModify, CurrentShare.CanManage };
                    // The model is changed before the request, so the grid shows the new level
                    // while the server call runs.
                    CurrentShare.CanCreate = allowEdit;
                    CurrentShare.CanDelete = allowEdit;
                    CurrentShare.CanEdit = allowEdit;
                    CurrentShare.CanModify = allowEdit;
                    CurrentShare.CanManage = item.Name == "SetManage" ? true : false;
                    StringBuilder sb = new StringBuilder();
                    // sb and the matching capacity 1024 go to ModifyShare; its text afterwards
                    // becomes err for CheckBadLoginToken.
                    sb.EnsureCapacity(1024);

                    string jsonString = await SyncWrapper.Instance.ModifyShare(CurrentShare, sb, 1024);
                    string err = sb.ToString();
                    // A result above zero puts the old flags back and stops here; the grid is
                    // re-enabled on both paths.
                    int hasError = await NotifyIconViewModel.CheckBadLoginToken(jsonString, err);

                    if (hasError > 0)
                    {
                        CurrentShare.CanCreate = old[0];
                        CurrentShare.CanDelete = old[1];
                        CurrentShare.CanEdit = old[2];
                        CurrentShare.CanModify = old[3];
                        CurrentShare.CanManage = old[4];
                        this.MySharesGrid.IsEnabled = true;
                        return;
                    }
                }

                this.MySharesGrid.IsEnabled = true;
            }
        }

        private void ContextMenu_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs each time the menu opens, so CurrentShare follows the current grid selection; a
            // selection that is not a ShareDataModel gives null.
            CurrentShare = this.MySharesGrid.SelectedItem as ShareDataModel;

            if (e.Source is ContextMenu menu)
            {
                // Expects the items in the order read, edit, manage; the casts give null for any
                // other item type.
                var read = menu.Items[0] as MenuItem;
                var edit = menu.Items[1] as MenuItem;
                var manage = menu.Items[2] as MenuItem;

                // Without a selected share the check marks keep whatever the last opened row left.
                if (CurrentShare == null)
                    return;

                // Manage wins over edit, and edit is chosen when any one basic flag is set, e.g.
                // only CanDelete true still checks edit.
                if (CurrentShare.CanManage)
                {
                    read.IsChecked = false;
                    edit.IsChecked = false;
                    manage.IsChecked = true;

                }
                else if (CurrentShare.CanCreate || CurrentShare.CanModify || CurrentShare.CanDelete || CurrentShare.CanEdit)
                {
                    read.IsChecked = false;
                    edit.IsChecked = true;
                    manage.IsChecked = false;
                }
                else
                {
                    read.IsChecked = true;
                    edit.IsChecked = false;
                    manage.IsChecked = false;
                }
                // Manage is hidden for non-business accounts, and for a share whose sender and
                // recipient emails match exactly (ordinal, case-sensitive). The menu is shared by
                // the rows, so it is shown again first.
                manage.Visibility = Visibility.Visible;
                var userData = NotifyIconViewModel.AppVM.UserCredentials;
                if (!userData.IsBusiness)
                {
                    manage.Visibility = Visibility.Collapsed;
                }
                if (currentShare.FromEmail.Equals(CurrentShare.ToEmail, StringComparison.Ordinal))
                {
                    manage.Visibility = Visibility.Collapsed;
                }
            }

        }

        private void NewShare_Loaded(object sender, RoutedEventArgs e)
        {
            // Uses the same precedence as ContextMenu_Loaded, but on the named SetRead, SetEdit
            // and SetManage items.
            var share = NotifyIconViewModel.AppVM.SharesVM.NewShare;
            if (share == null)
                return;

            if (share.CanManage)
            {
                this.SetManage.IsChecked = true;
                this.SetRead.IsChecked = false;
                this.SetEdit.IsChecked = false;

            }
            else if (share.CanCreate || share.CanModify || share.CanDelete || share.CanEdit)
            {
                this.SetEdit.IsChecked = true;
                this.SetRead.IsChecked = false;
                this.SetManage.IsChecked = false;
            }
            else
            {
                this.SetRead.IsChecked = true;
                this.SetEdit.IsChecked = false;
                this.SetManage.IsChecked = false;
            }
        }

        private void MySharesGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            DataGridColumn column = e.Column;
            DataGrid dataGrid = sender as DataGrid;

            if (column == null || dataGrid == null)
                return;

            IComparer comparer = null;
            // Handled stops the DataGrid's own sorting, so only the comparer below orders the
            // rows.
            e.Handled = true;
            // Toggles the order: Ascending becomes Descending, while Descending or no sort yet
            // (null) becomes Ascending, so the first click sorts ascending.
            var sortDirection = column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

            // add indicator to column header
            column.SortDirection = sortDirection;

            // Assumes the ItemsSource's default view is a ListCollectionView, which CustomSort
            // needs.
            var lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);

            comparer = new MyShareNamesSorter(sortDirection);

            lcv.CustomSort = comparer;
        }

        private void NewSharePermissionsChanged(object sender, RoutedEventArgs e)
        {
            // Builds a new model instead of editing NewShare, keeping only its name and id;
            // NewShare must be non-null here.
            ShareDataModel share = new ShareDataModel
            {
                ShareName = NotifyIconViewModel.AppVM.SharesVM.NewShare.ShareName,
                ShareId = NotifyIconViewModel.AppVM.SharesVM.NewShare.ShareId
            };

            if (e.Source is MenuItem item)
            {
                var allowEdit = item.Name == "SetEdit" || item.Name == "SetManage";

                share.CanCreate = allowEdit;
                share.CanDelete = allowEdit;
                share.CanEdit = allowEdit;
                share.CanModify = allowEdit;
                share.CanManage = item.Name == "SetManage" ? true : false;
                // The business-share flag follows the manage choice.
                share.IsBussinesShare = item.Name == "SetManage" ? true : false;

                // NewShare_Loaded later reads this replaced NewShare to set the check marks.
                NotifyIconViewModel.AppVM.SharesVM.NewShare = share;

                this.permissionSelector.UpdateLayout();
            }
        }
    }
}
