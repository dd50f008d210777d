/*
 * Lists pinned bookmarks in a data grid. On load the control binds to the shared shares view
 * model. Each cell gets a double-click binding that opens its bookmark's link in the default
 * browser. Header clicks on the Name, Description and Created columns are taken over and sorted by
 * a matching bookmark comparer.
 */
namespace WpfpCloud.Views {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using WpfpCloud.Common;
    using WpfpCloud.Models;
    using WpfpCloud.ViewModels;

    public partial class PinnedLinksTab : UserControl {
        public PinnedLinksTab() {
            InitializeComponent();
            // The data context is set on every Loaded event rather than in the constructor.
            this.Loaded += new RoutedEventHandler(PinnedLinksTab_Loaded);
        }
        private void CellLoaded(object sender, RoutedEventArgs e) {
            (sender as DataGridCell).InputBindings.Add
                (new MouseBinding(TextBlockDoubleClickCommand(sender), new MouseGesture(MouseAction.LeftDoubleClick)));
        }

        private ICommand TextBlockDoubleClickCommand(object sender) {
            return new DelegateCommand {
                CommandAction = () => {
                    // The cell's DataContext is read when the command runs, so it opens whatever
                    // bookmark the cell shows at double-click time; any other item type does
                    // nothing.
                    BookmarksDataModel link = (sender as DataGridCell).DataContext as BookmarksDataModel;
                    if (null != link)
                        ProcessStartHelper.OpenUrlInDefaultBrowser(link.Link);
                },
                CanExecuteFunc = () => true
            };
        }

        void PinnedLinksTab_Loaded(object sender, RoutedEventArgs e) {
            this.DataContext = NotifyIconViewModel.AppVM.SharesVM;
        }

        private void RequestFilesGrid_Sorting(object sender, DataGridSortingEventArgs e) {
            DataGridColumn sortColumn = e.Column;
            DataGrid dataGrid = sender as DataGrid;
            // Columns are matched by Equals against the named column fields.
            if (null == sortColumn || null == dataGrid)
                return;

            if (sortColumn.Equals(Name)) {
                IComparer sorter = null;
                // Marking the event handled stops the grid from also applying its own sort.
                e.Handled = true;
                // No direction or Ascending becomes Descending, and Descending becomes Ascending,
                // so the first click sorts descending and the next ascending.
                var direction = (sortColumn.SortDirection != ListSortDirection.Descending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                sortColumn.SortDirection = direction;
                // The cast requires the items source's default view to be a ListCollectionView,
                // the type that offers CustomSort.
                var cv = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                sorter = new BookmarksNameSorter(direction);
                // Setting CustomSort re-sorts the view with this comparer.
                cv.CustomSort = sorter;
            }

            // Same toggle-and-sort steps, using the description comparer.
            if (sortColumn.Equals(Description)) {
                IComparer sorter = null;
                e.Handled = true;
                var direction = (sortColumn.SortDirection != ListSortDirection.Descending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                sortColumn.SortDirection = direction;
                var cv = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                sorter = new BookmarksDescriptionSorter(direction);
                cv.CustomSort = sorter;
            }

            // Same steps again, using the created comparer.
            if (sortColumn.Equals(Created)) {
                IComparer sorter = null;
                e.Handled = true;
                var direction = (sortColumn.SortDirection != ListSortDirection.Descending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                sortColumn.SortDirection = direction;
                var cv = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                sorter = new BookmarksCreatedSorter(direction);
                cv.CustomSort = sorter;
            }
        }
    }
}
