/*
 * Shows the shares view model's items in a data grid, lets clicks on cells open a link, and
 * replaces the grid's built-in sorting for three columns with custom comparers. The shares view
 * model becomes the DataContext once the control has loaded. Cell Loaded handlers attach mouse
 * bindings whose commands read the cell's LinkModel only when they run. The Sorting handler then
 * swaps the default collection view's CustomSort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WpfpCloud.Common;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for RequestFilesView.xaml
    /// </summary>
    public partial class RequestFilesView : UserControl
    {
         public RequestFilesView()
         {
            InitializeComponent();

            // The DataContext is set in the Loaded handler rather than here, so bindings resolve
            // against the shares view model only once the control is loaded.
            Loaded += RequestFilesView_Loaded;
         }

        
        /// <summary>
        /// Loaded handler for grid cells: attaches a left double-click binding to the cell itself,
        /// so the gesture works anywhere in the cell and not only on its text.
        /// </summary>
        private void CellLoaded(object sender, RoutedEventArgs e)
        {
            (sender as DataGridCell).InputBindings.Add(new MouseBinding(
                TextBlockDoubleClickCommand(sender),
                new MouseGesture() { MouseAction = MouseAction.LeftDoubleClick }));
        }

        /// <summary>
        /// Same as CellLoaded but for a single left click; both gestures end in the same
        /// HandleOpenRequestFileCommand call with the row's LinkId.
        /// </summary>
        private void CellLoadedSingleClick(object sender, RoutedEventArgs e)
        {
            (sender as DataGridCell).InputBindings.Add(new MouseBinding(
                TextBlockClickCommand(sender),
                new MouseGesture() { MouseAction = MouseAction.LeftClick }));
        }

        private ICommand TextBlockClickCommand(object sender)
        {
            return new DelegateCommand()
            {
                CommandAction = () =>
                {
                    // The LinkModel is read from the cell's DataContext when the command executes,
                    // not when the binding is built, so it follows the row the cell is bound to at
                    // click time.
                    var model = (sender as DataGridCell).DataContext as LinkModel;
                    NotifyIconViewModel.AppVM.SharesVM.HandleOpenRequestFileCommand(model.LinkId);
                },

                CanExecuteFunc = () => true
            };
        }

        private ICommand TextBlockDoubleClickCommand(object sender)
        {
            return new DelegateCommand()
            {
                CommandAction = () =>
                {
                    var model = (sender as DataGridCell).DataContext as LinkModel;
                    NotifyIconViewModel.AppVM.SharesVM.HandleOpenRequestFileCommand(model.LinkId);
                },

                CanExecuteFunc = () => true
            };
        }

        private void RequestFilesView_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = NotifyIconViewModel.AppVM.SharesVM;
        }

        private void RequestFilesGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            var column = e.Column;
            var grid = sender as DataGrid;
            if (column == null || grid == null)
            {
                return;
            }
            // Setting Handled stops the DataGrid's own sort. The direction then flips: a column
            // with no direction or Descending becomes Ascending, and an Ascending one becomes
            // Descending, so repeated clicks go null, Ascending, Descending, Ascending.
            if (column.Equals(this.Name))
            {
                IComparer comparer = null;
                e.Handled = true;
                ListSortDirection direction = (column.SortDirection != ListSortDirection.Ascending) ? ListSortDirection.Ascending : ListSortDirection.Descending;
                column.SortDirection = direction;

                // Setting CustomSort on the default view replaces any SortDescriptions, so the
                // order comes entirely from the comparer, which receives the chosen direction.
                ListCollectionView lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(grid.ItemsSource);
                comparer = new LinkNameSorter(direction);
                lcv.CustomSort = comparer;
            }
            // Traffic and Created repeat the same steps with their own sorters; a column matching
            // none of the three leaves Handled false, so the DataGrid sorts it in its default way.
            if (column.Equals(Traffic))
            {
                IComparer comparer = null;
                e.Handled = true;
                ListSortDirection direction = (column.SortDirection != ListSortDirection.Ascending) ? ListSortDirection.Ascending : ListSortDirection.Descending;
                column.SortDirection = direction;

                ListCollectionView lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(grid.ItemsSource);
                comparer = new LinkTrafficSorter(direction);
                lcv.CustomSort = comparer;
            }
            if (column.Equals(Created))
            {
                IComparer comparer = null;
                e.Handled = true;
                ListSortDirection direction = (column.SortDirection != ListSortDirection.Ascending) ? ListSortDirection.Ascending : ListSortDirection.Descending;
                column.SortDirection = direction;

                ListCollectionView lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(grid.ItemsSource);
                comparer = new LinkCreatedSorter(direction);
                lcv.CustomSort = comparer;
            }
        }
    }
}
