/*
 * Base for view-independent lists. Subclasses create items through newItem, and every add or
 * remove is passed to a view through ItemAdder and ItemRemover. The view can read Items and calls
 * PresenterReady once attached, to receive the items that already exist. ensureItemCount grows the
 * list to a wanted size, or in exact mode also shrinks it.
 */
using System.Collections.Generic;

namespace UI.Logic {
    public abstract class XDynamicList<T> {
        private readonly List<T> _items = new List<T>();

        public AddItemDelegate ItemAdder;
        public RemoveItemDelegate ItemRemover;
        public readonly IList<T> Items;

        public XDynamicList() {
            // AsReadOnly wraps the list rather than copying it, so Items reflects later adds and
            // removes.
            Items = _items.AsReadOnly();
        }

        public int Count {
            get {
                return getItemCount();
            }
        }

        /// <summary>
        /// Only items that already exist are replayed here; items added later reach the view
        /// through callItemAdder.
        /// </summary>
        public void PresenterReady() {
            if (ItemAdder != null) {
                for (int i = 0, iMax = _items.Count; i < iMax; i++) {
                    ItemAdder(_items[i]);
                }
            }

            afterPresenterReady();
        }

        protected virtual void afterPresenterReady() {

        }

        protected T addItem() {
            T item = newItem();

            _items.Add(item);

            callItemAdder(item);

            return item;
        }

        protected void addManyItems(int amount) {
            for (int i = 0; i < amount; ++i) {
                addItem();
            }
        }

        /// <summary>
        /// The remover is told only when the item was actually in the list.
        /// </summary>
        protected bool removeItem(T item) {
            bool isSucceed = _items.Remove(item);

            if (isSucceed) {
                callItemRemover(item);
            }

            return isSucceed;
        }
        protected void removeItemAt(int index) {
            T item = _items[index];

            _items.RemoveAt(index);

            callItemRemover(item);
        }

        protected void removeAllItems() {
            ensureItemCount(0, true);
        }

        protected int getItemCount() {
            return _items.Count;
        }

        protected T getItem(int index) {
            return _items[index];
        }

        /// <summary>
        /// Called by addItem for every new row; subclasses attach their event handlers here.
        /// </summary>
        protected abstract T newItem();

        protected void ensureItemCount(int count, bool isExactly = false) {
            // Example: with 3 items and a count of 5, this adds 2; with a count of 1, it adds
            // nothing.
            for (int i = count - _items.Count; i > 0; --i) {
                addItem();
            }

            if (isExactly) {
                // In exact mode with 3 items and a count of 1, the last two are removed from the
                // end, so earlier items keep their indexes.
                for (int i = _items.Count - count; i > 0; --i) {
                    removeItemAt(_items.Count - 1);
                }
            }
        }

        private void callItemAdder(T item) {
            if (ItemAdder != null) {
                ItemAdder(item);
            }
        }

        private void callItemRemover(T item) {
            if (ItemRemover != null) {
                ItemRemover(item);
            }
        }

        public delegate void AddItemDelegate(T item);

        public delegate void RemoveItemDelegate(T item);
    }
}
