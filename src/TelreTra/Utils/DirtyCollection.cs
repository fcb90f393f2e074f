using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace TelreTra.Utils
{
    /// <summary>
    /// An observable collection that tells its owner when it becomes dirty: Changed and OnDirty
    /// follow every change of the list, and OnDirty also follows a property change of any item.
    /// </summary>
    public class DirtyCollection<T> : ObservableCollection<T>
    {
        public new event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler Changed;
        public event EventHandler OnDirty;

        public DirtyCollection()
        {
        }

        public DirtyCollection(IEnumerable<T> items) : base(items)
        {
            foreach (var item in this)
                Watch(item, true);
        }

        /// <summary>
        /// The item after the given one; after the last, the first when wrapping, else the last.
        /// </summary>
        public T Next(T item, bool wrap)
        {
            int index = IndexOf(item) + 1;
            return index < Count ? this[index] : wrap ? this[0] : this[Count - 1];
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
                Add(item);
        }

        /// <summary>
        /// Adds the items of a list, so that a collection initializer can take whole lists.
        /// </summary>
        public void Add(IEnumerable<T> items)
        {
            if (items != null)
                AddRange(items);
        }

        /// <summary>
        /// Tells the owner that the item of that name got a new track segment at that index.
        /// </summary>
        public void ItemTrkSegAdded(string aName, int aIndex)
        {
            OnPropertyChanged(new PropertyChangedEventArgs($"{aName}[{aIndex}]"));
            OnDirty?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in e.OldItems?.OfType<T>() ?? Enumerable.Empty<T>())
                Watch(item, false);
            foreach (var item in e.NewItems?.OfType<T>() ?? Enumerable.Empty<T>())
                Watch(item, true);
            base.OnCollectionChanged(e);
            Changed?.Invoke(this, e);
            OnDirty?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                Watch(item, false);
            base.ClearItems();
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            PropertyChanged?.Invoke(this, e);
        }

        private void Watch(T item, bool watch)
        {
            if (!(item is INotifyPropertyChanged notifying))
                return;
            notifying.PropertyChanged -= Item_PropertyChanged;
            if (watch)
                notifying.PropertyChanged += Item_PropertyChanged;
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnDirty?.Invoke(this, EventArgs.Empty);
        }
    }
}
