/*
 * Observable collection that also reports changes inside its items. It subscribes to
 * PropertyChanged on every item added and unsubscribes from items removed. When any item changes,
 * it forwards that event and raises a collection Reset so bound views refresh. Passing null to
 * OnCollectionChanged is the internal signal for that Reset.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;


namespace WpfpCloud.Helpers
{
    public class ObservableCollectionEx<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        /// <summary>
        /// For a Replace, the old item arrives in OldItems and the new one in NewItems, so the
        /// handler moves from one to the other before listeners are told.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e != null)
            {
                Unsubscribe(e.OldItems);
                Subscribe(e.NewItems);
                base.OnCollectionChanged(e);
            }
            else
            {
                // if null is passed raise a reset
                base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Clear raises a Reset whose OldItems is null, so Unsubscribe would detach nothing;
        /// handlers are removed here while the items are still in the list.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (T item in this)
                item.PropertyChanged -= ContainedElementChanged;

            base.ClearItems();
        }

        private void Subscribe(IList iList)
        {
            if (iList != null)
            {
                foreach (T item in iList)
                    item.PropertyChanged += ContainedElementChanged;
            }
        }

        private void Unsubscribe(IList iList)
        {
            if (iList != null)
            {
                foreach (T item in iList)
                    item.PropertyChanged -= ContainedElementChanged;
            }
        }

        private void ContainedElementChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //  forward the property changed notification for the list's parent
            OnPropertyChanged(e);
            // Every item property change triggers a full Reset, so views rebuild the whole list
            // after each one.
            OnCollectionChanged(null); // Force a full Reset notification
        }
    }
}
