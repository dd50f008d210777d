/*
 * DataGrid that remembers the sort order for each items source. After each user sort it stores the
 * view's sort descriptions under the current ItemsSource. When ItemsSource is replaced, it clears
 * the new view's sorting and reapplies any stored list, marking matching columns with their
 * direction. Switching back to a source seen before therefore restores its sort.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Controls;

namespace WpfpCloud.Helpers
{

    public class SortKeepingDataGrid : DataGrid
    {

        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            // Base sorting must run first so the view already holds the new descriptions when
            // UpdateSorting copies them.
            base.OnSorting(eventArgs);
            UpdateSorting();
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            var SortableView = CollectionViewSource.GetDefaultView(newValue);
            if (SortableView == null)
                return;
            // Cleared even when nothing is stored, so a source seen for the first time starts
            // unsorted.
            SortableView.SortDescriptions.Clear();
            if (!m_SortDescriptions.ContainsKey(newValue))
                return;
            foreach (var sortDescription in m_SortDescriptions[newValue])
            {
                SortableView.SortDescriptions.Add(sortDescription);
                // Only columns whose SortMemberPath equals the stored property name get their sort
                // arrow back.
                var col = Columns.FirstOrDefault(c => c.SortMemberPath == sortDescription.PropertyName);
                if (col != null)
                    col.SortDirection = sortDescription.Direction;
            }
        }

        private void UpdateSorting()
        {
            var SortableView = CollectionViewSource.GetDefaultView(ItemsSource);
            m_SortDescriptions[ItemsSource] = new List<SortDescription>(SortableView.SortDescriptions);
        }

        /// <summary>
        /// Keys are the source objects themselves, so every source ever sorted stays referenced for
        /// the grid's lifetime.
        /// </summary>
        readonly Dictionary<object, List<SortDescription>> m_SortDescriptions = new Dictionary<object, List<SortDescription>>();
    }
}
