/*
 * Keeps a filtered copy of a source list holding only the source's items of type T. It fills
 * itself once when built, then follows the source's ListChanged for resets and additions, and
 * OnRemovingItem for removals. Changes made to the copy itself don't flow back to the source.
 */
using System.ComponentModel;
using System.Linq;
using VdcCommon;

namespace VdcModuleCommon
{
    /// <summary>
    /// A live view of the items of type T in a source list.
    /// </summary>
    public class SynchronizedPartialList<TSource, T> : ObservableBindingList<T>
    {
        private ObservableBindingList<TSource> _source;

        public SynchronizedPartialList(ObservableBindingList<TSource> source)
        {
            _source = source;
            Refill();
            _source.ListChanged += Source_ListChanged;
            _source.OnRemovingItem += Source_OnRemovingItem;
        }

        private void Refill()
        {
            // Events are silenced during the refill so that listeners get no per-item events, only
            // the reset that follows.
            RaiseListChangedEvents = false;
            ClearItems();
            foreach (T item in _source.OfType<T>())
            {
                Add(item);
            }
            RaiseListChangedEvents = true;
        }

        private void Source_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only Reset and ItemAdded are handled here: item changes and moves are ignored, and
            // removals come through OnRemovingItem.
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    Refill();
                    ResetBindings();
                    break;
                case ListChangedType.ItemAdded:
                    // Appended at the end whatever the source index, so order follows arrival
                    // rather than source position.
                    if (_source[e.NewIndex] is T)
                        Add((T)(object)_source[e.NewIndex]);
                    break;
            }
        }

        private void Source_OnRemovingItem(object sender, ObservableBindingList<TSource>.RemoveItemEventArgs<TSource> e)
        {
            if (e.RemovedItem is T)
                Remove((T)(object)e.RemovedItem);
        }
    }
}
