/*
 * Extends BindingList with an event raised before an item is removed, while the item can still be
 * read. After a removal, BindingList's ItemDeleted gives only the old index.
 */
using System;
using System.ComponentModel;

namespace VdcCommon
{
    /// <summary>
    /// A binding list that tells which item is being removed before it leaves.
    /// </summary>
    public class ObservableBindingList<T> : BindingList<T>
    {
        public delegate void RemoveItemEventHandler(object sender, RemoveItemEventArgs<T> e);

        public class RemoveItemEventArgs<TItem> : EventArgs
        {
            public RemoveItemEventArgs(TItem removedItem)
            {
                RemovedItem = removedItem;
            }

            public TItem RemovedItem { get; private set; }
        }

        public event RemoveItemEventHandler OnRemovingItem;

        protected override void RemoveItem(int index)
        {
            // Raised before base.RemoveItem, so this[index] is still the leaving item; clearing
            // the list goes through ClearItems, not here, and raises no such event.
            if (OnRemovingItem != null)
                OnRemovingItem(this, new RemoveItemEventArgs<T>(this[index]));
            base.RemoveItem(index);
        }
    }
}
