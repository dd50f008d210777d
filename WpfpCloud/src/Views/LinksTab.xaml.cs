/*
 * Hosts the links grid and sets the shares view model as its DataContext once loaded. Each cell
 * gets a mouse binding when it loads. Depending on which handler the XAML attaches, a single or
 * double left click opens the request file for that row's LinkId through the shares view model.
 * Sorting is handled here so that four columns sort with custom comparers on the grid's default
 * collection view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfpCloud.ViewModels;
using System.Windows.Data;
using System.ComponentModel;
using System.Collections;
using WpfpCloud.Common;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;


namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for LinksTab.xaml
    /// </summary>
    public partial class LinksTab : UserControl
    {
        public LinksTab()
        {
            this.InitializeComponent();
            Loaded += LinksTab_Loaded;
        }

        /// <summary>
        /// Loaded can fire more than once for the same element, and each time adds another binding.
        /// </summary>
        private void CellLoaded(Object sender, RoutedEventArgs e)
        {
            (sender as DataGridCell).InputBindings.Add(new MouseBinding(TextBlockDoubleClickCommand(sender), new MouseGesture(MouseAction.LeftDoubleClick)));
        }

        private void CellLoadedSingleClick(Object sender, RoutedEventArgs e)
        {
            (sender as DataGridCell).InputBindings.Add(new MouseBinding(TextBlockClickCommand(sender), new MouseGesture(MouseAction.LeftClick)));
        }

        /// <summary>
        /// The command captures the cell rather than the row item, so DataContext is read when it
        /// runs. It can always execute.
        /// </summary>
        private ICommand TextBlockClickCommand(object sender)
        {
            return new DelegateCommand
            {
                CommandAction = () =>
                {
                    var model = (sender as DataGridCell).DataContext as Models.LinkModel;
                    NotifyIconViewModel.AppVM.SharesVM.HandleOpenRequestFileCommand(model.LinkId);
                },
                CanExecuteFunc = () => { return true; }
            };
        }

        /// <summary>
        /// Performs the same action as the single-click command; only the gesture that triggers it
        /// differs.
        /// </summary>
        private ICommand TextBlockDoubleClickCommand(object sender)
        {
            return new DelegateCommand
            {
                CommandAction = () =>
                {
                    var model = (sender as DataGridCell).DataContext as Models.LinkModel;
                    NotifyIconViewModel.AppVM.SharesVM.HandleOpenRequestFileCommand(model.LinkId);
                },
                CanExecuteFunc = () => { return true; }
            };
        }

        private void LinksTab_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = NotifyIconViewModel.AppVM.SharesVM;
        }

        /// <summary>
        /// Replaces the grid's default sorting. The direction toggles: Descending becomes
        /// Ascending, and anything else (none or Ascending) becomes Descending. So the first click
        /// on a column sorts it descending.
        /// </summary>
        private void RequestFilesGrid_Sorting(object sender, System.Windows.Controls.DataGridSortingEventArgs e)
        {
            DataGridColumn clickedColumn = e.Column;
            DataGrid grid = sender as DataGrid;
            if (clickedColumn == null || grid == null)
                return;

            IComparer sorter = null;         
            e.Handled = true;
            ListSortDirection direction = (clickedColumn.SortDirection == ListSortDirection.Descending)? ListSortDirection.Ascending : ListSortDirection.Descending;
            clickedColumn.SortDirection = direction;
            // CustomSort exists only on ListCollectionView, which WPF creates as the default view
            // for IList sources.
            ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(grid.ItemsSource);

            // Clicked columns are matched against the named XAML columns. Any other column still
            // has the event handled and its arrow flipped, but the view order stays the same.
            if (clickedColumn.Equals(Name))
            {
                sorter = new LinkNameSorter(direction);
                view.CustomSort = sorter;
            }
            else if (clickedColumn.Equals(Traffic))
            {
                sorter = new LinkTrafficSorter(direction);
                view.CustomSort = sorter;
            }
            else if (clickedColumn.Equals(Downloads))
            {
                sorter = new LinkDownloadsSorter(direction);
                view.CustomSort = sorter;
            }
            else if (clickedColumn.Equals(Created))
            {
                sorter = new LinkCreatedSorter(direction);
                view.CustomSort = sorter;
            }
        }
    }
}
