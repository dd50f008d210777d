using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using WpfpCloud.Common;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views;

/// <summary>
/// Interaction logic for ManageShareTab.xaml
/// </summary>
public partial class ManageShareTab : UserControl
{
    /// <summary>
    /// Shared by every instance of this tab; set when a row's context menu loads and read later
    /// when a menu item is clicked.
    /// </summary>
    public static ShareDataModel currentShare;
    public static ShareDataModel CurrentShare
    {
        get { return currentShare; }
        set { currentShare = value; }
    }


    public ManageShareTab()
    {
        InitializeComponent();
        Loaded += ManageShareTab_Loaded;

    }
    private void ManageShareTab_Loaded(object sender, RoutedEventArgs e)
    {
        // Set Sorting
        ListCollectionView view = (ListCollectionView)((CollectionViewSource)Resources["MyItemsViewSource"]).View;

        if (view != null)
        {
            // Replaces any sort on the view, so rows are ordered by share name from the first
            // load.
            view.CustomSort = new ShareNamesSorter(ListSortDirection.Descending);
        }
    }

    
    private void MySharesGrid_Sorting(object sender, DataGridSortingEventArgs e)
    {
        DataGridColumn column = e.Column;
        DataGrid dataGrid = sender as DataGrid;
        if (column == null || dataGrid == null)
        {
            return;
        }

        IComparer comparer = null;
        // Marks the event handled so the grid's own column sort does not run over the custom
        // comparer.
        e.Handled = true;
        // Anything but Ascending, including no sort yet, turns into Ascending, so the first click
        // sorts ascending and later clicks alternate.
        ListSortDirection direction = (column.SortDirection != ListSortDirection.Ascending)
            ? ListSortDirection.Ascending
            : ListSortDirection.Descending;

        column.SortDirection = direction;

        ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
        comparer = new MyShareNamesSorter(direction);

        view.CustomSort = comparer;
    }


    // Sets Chekmarks Based on Share Permissions on ContextMenu Loaded
    private void ContextMenu_Loaded(object sender, RoutedEventArgs e)
    {
        CurrentShare = this.MySharesGrid.SelectedItem as ShareDataModel;

        ContextMenu menu = e.Source as ContextMenu;

        // Relies on the menu order: item 0 is view only, item 1 is edit, item 2 is manage.
        MenuItem btnRead = menu.Items[0] as MenuItem;
        MenuItem btnEdit = menu.Items[1] as MenuItem;
        MenuItem btnManage = menu.Items[2] as MenuItem;

        // No share selected, nothing to check.
        if (CurrentShare == null)
        {
            return;
        }

        // Manage outranks edit, so a share with manage and any edit right shows only Manage
        // checked.
        if (CurrentShare.CanManage)
        {
            btnRead.IsChecked = false;
            btnEdit.IsChecked = false;
            btnManage.IsChecked = true;
        }
        else if (CurrentShare.CanCreate || CurrentShare.CanModify || CurrentShare.CanDelete || CurrentShare.CanEdit)
        {
            btnRead.IsChecked = false;
            btnEdit.IsChecked = true;
            btnManage.IsChecked = false;
        }
        else
        {
            btnRead.IsChecked = true;
            btnEdit.IsChecked = false;
            btnManage.IsChecked = false;
        }

        // Manage is hidden for accounts that are not business accounts, whatever the share's
        // current level. The menu is shared by the rows, so it is shown again first.
        btnManage.Visibility = Visibility.Visible;
        if (!NotifyIconViewModel.AppVM.UserCredentials.IsBusiness)
        {
            btnManage.Visibility = Visibility.Collapsed;
        }

        // If this current user is the creator auf the share, we don't allow to enable the manage, since the man can already manage them, causing a bug.
        if (currentShare.FromEmail.Equals(CurrentShare.ToEmail, StringComparison.Ordinal))
        {
            btnManage.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// The grid stays disabled until the server call finishes, so the user cannot start a second
    /// change or pick another row meanwhile.
    /// </summary>
    private async void OnMenuItemClick(object sender, RoutedEventArgs e)
    {
        this.MySharesGrid.IsEnabled = false;
        MenuItem mi = e.Source as MenuItem;

        // Edit and Manage both grant create, delete, edit and modify; every other item clears all
        // four.
        bool state = (mi.Name == "SetEdit" || mi.Name == "SetManage") ? true : false;
        if (CurrentShare != null)
        {
            // Kept to be put back when the server does not take the change.
            var old = new[] { CurrentShare.CanCreate, CurrentShare.CanDelete, CurrentShare.CanEdit, CurrentShare.CanModify, CurrentShare.CanManage };
            CurrentShare.CanCreate = state;
            CurrentShare.CanDelete = state;
            CurrentShare.CanEdit = state;
            CurrentShare.CanModify = state;
            CurrentShare.CanManage = (mi.Name == "SetManage") ? true : false;


            // The capacity passed in with the buffer sets how much error text the call may write,
            // here 1024.
            StringBuilder err = new StringBuilder(1024);
            if (await NotifyIconViewModel.CheckBadLoginToken(
                await SyncWrapper.Instance.ModifyShare(CurrentShare, err, err.Capacity), err.ToString()) > 0)
            {
                CurrentShare.CanCreate = old[0];
                CurrentShare.CanDelete = old[1];
                CurrentShare.CanEdit = old[2];
                CurrentShare.CanModify = old[3];
                CurrentShare.CanManage = old[4];
            }
        }
        this.MySharesGrid.IsEnabled = true;

    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // Stops access to crypto share
        NotifyIconViewModel.AppVM.CryptoShareVM.StopAccessToCryptoShare();
        // Marks the navigation handled, so the link only runs the stop action.
        e.Handled = true;
    }
}
