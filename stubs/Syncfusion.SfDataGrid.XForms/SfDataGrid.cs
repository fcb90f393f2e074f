// Stand-in for SfDataGrid of Syncfusion's Xamarin data grid (Syncfusion.SfDataGrid.XForms): a Forms
// view holding the rows of its ItemsSource (sorted by its sort descriptions) in View.Records, its
// columns and its selection, raising its events when those change. Row 0 is the header row; record
// N is row N + 1, each row RowHeight high.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public class SfDataGrid : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfDataGrid), null,
                propertyChanged: (b, o, n) => ((SfDataGrid)b).OnItemsSourceChanged(o, n));

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfDataGrid), -1, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfDataGrid)b).OnSelectedIndexChanged((int)o, (int)n));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfDataGrid), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfDataGrid)b).OnSelectedItemChanged(n));

        public static readonly BindableProperty AutoGenerateColumnsProperty =
            BindableProperty.Create(nameof(AutoGenerateColumns), typeof(bool), typeof(SfDataGrid), true);

        public static readonly BindableProperty ColumnSizerProperty =
            BindableProperty.Create(nameof(ColumnSizer), typeof(ColumnSizer), typeof(SfDataGrid), ColumnSizer.None);

        public static readonly BindableProperty RowHeightProperty =
            BindableProperty.Create(nameof(RowHeight), typeof(double), typeof(SfDataGrid), 40.0);

        private bool _loaded;

        public SfDataGrid()
        {
            Columns.CollectionChanged += (s, e) =>
            {
                foreach (var column in Columns)
                {
                    column.Grid = this;
                }
            };
            SortColumnDescriptions.CollectionChanged += (s, e) => Refresh();
        }

        public event EventHandler<GridSelectionChangedEventArgs> SelectionChanged;

        public event EventHandler<GridItemsSourceChangedEventArgs> ItemsSourceChanged;

        public event EventHandler<GridTappedEventArgs> GridTapped;

        public event EventHandler<GridLongPressedEventArgs> GridLongPressed;

        public event EventHandler<GridLoadedEventArgs> GridLoaded;

        public event EventHandler<GridResizingEventArgs> ColumnResizing;

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// The index in View.Records of the selected record; -1 when none is selected.
        /// </summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// When set and no column is given, a text column is made for each public property of the
        /// records.
        /// </summary>
        public bool AutoGenerateColumns
        {
            get => (bool)GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }

        /// <summary>
        /// With Star, the columns share the grid's width equally whenever the grid is laid out.
        /// </summary>
        public ColumnSizer ColumnSizer
        {
            get => (ColumnSizer)GetValue(ColumnSizerProperty);
            set => SetValue(ColumnSizerProperty, value);
        }

        public double RowHeight
        {
            get => (double)GetValue(RowHeightProperty);
            set => SetValue(RowHeightProperty, value);
        }

        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();

        public ObservableCollection<SortColumnDescription> SortColumnDescriptions { get; } =
            new ObservableCollection<SortColumnDescription>();

        /// <summary>
        /// The columns to group the records by; the stand-in shows the records ungrouped.
        /// </summary>
        public ObservableCollection<GroupColumnDescription> GroupColumnDescriptions { get; } =
            new ObservableCollection<GroupColumnDescription>();

        /// <summary>
        /// The records as the grid shows them.
        /// </summary>
        public RecordsView View { get; } = new RecordsView();

        /// <summary>
        /// Reads the records again from ItemsSource, in the order of the sort descriptions, keeping
        /// the selected item selected.
        /// </summary>
        public void Refresh()
        {
            var items = (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            IOrderedEnumerable<object> sorted = null;
            foreach (var sort in SortColumnDescriptions)
            {
                Func<object, object> key = item => ValueOf(item, sort.ColumnName);
                var descending = sort.SortDirection == ListSortDirection.Descending;
                sorted = sorted == null
                    ? (descending ? items.OrderByDescending(key) : items.OrderBy(key))
                    : (descending ? sorted.ThenByDescending(key) : sorted.ThenBy(key));
            }

            View.Records = (sorted ?? (IEnumerable<object>)items).Select(item => new RecordEntry(item)).ToList();
            if (AutoGenerateColumns && Columns.Count == 0 && View.Records.Count > 0)
            {
                foreach (var property in View.Records[0].Data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    Columns.Add(new GridTextColumn { MappingName = property.Name, HeaderText = property.Name });
                }
            }

            var selected = SelectedItem;
            SelectedIndex = selected == null ? -1 : IndexOf(selected);
            MarkSelected();
        }

        /// <summary>
        /// The index in View.Records of the record in the grid row rowIndex; -1 for the header row or
        /// a row past the records.
        /// </summary>
        public int ResolveToRecordIndex(int rowIndex)
        {
            var index = rowIndex - 1;
            return index >= 0 && index < View.Records.Count ? index : -1;
        }

        /// <summary>
        /// The grid row at the height y from the grid's top.
        /// </summary>
        public int ResolveToRowIndex(int y)
        {
            return (int)(y / RowHeight);
        }

        /// <summary>
        /// The record in the grid row rowIndex; null for the header row or a row past the records.
        /// </summary>
        public object GetRecordEntryAtRowIndex(int rowIndex)
        {
            var index = ResolveToRecordIndex(rowIndex);
            return index < 0 ? null : View.Records[index].Data;
        }

        /// <summary>
        /// A tap on the record at recordIndex: selects it and raises GridTapped at the middle of its
        /// row.
        /// </summary>
        public void TapRow(int recordIndex)
        {
            SelectedIndex = recordIndex;
            var rowIndex = recordIndex + 1;
            GridTapped?.Invoke(this, new GridTappedEventArgs(Math.Max(Width, 0) / 2, (rowIndex + 0.5) * RowHeight));
        }

        internal void OnColumnWidthChanged(GridColumn column)
        {
            ColumnResizing?.Invoke(this, new GridResizingEventArgs(Columns.IndexOf(column), column.Width));
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (ColumnSizer == ColumnSizer.Star && Columns.Count > 0)
            {
                foreach (var column in Columns)
                {
                    column.Width = width / Columns.Count;
                }
            }

            if (!_loaded && width > 0)
            {
                _loaded = true;
                GridLoaded?.Invoke(this, new GridLoadedEventArgs());
            }
        }

        private static object ValueOf(object item, string propertyName)
        {
            return item?.GetType().GetProperty(propertyName)?.GetValue(item);
        }

        private int IndexOf(object item)
        {
            for (var i = 0; i < View.Records.Count; i++)
            {
                if (Equals(View.Records[i].Data, item))
                {
                    return i;
                }
            }

            return -1;
        }

        private void MarkSelected()
        {
            for (var i = 0; i < View.Records.Count; i++)
            {
                View.Records[i].IsSelected = i == SelectedIndex;
            }
        }

        private void OnItemsSourceChanged(object oldSource, object newSource)
        {
            if (oldSource is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnItemsSourceCollectionChanged;
            }

            if (newSource is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnItemsSourceCollectionChanged;
            }

            Refresh();
            ItemsSourceChanged?.Invoke(this, new GridItemsSourceChangedEventArgs());
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        private void OnSelectedIndexChanged(int oldIndex, int newIndex)
        {
            var oldItem = oldIndex >= 0 && oldIndex < View.Records.Count ? View.Records[oldIndex].Data : null;
            var newItem = newIndex >= 0 && newIndex < View.Records.Count ? View.Records[newIndex].Data : null;
            SelectedItem = newItem;
            MarkSelected();
            SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs(
                newItem == null ? new List<object>() : new List<object> { newItem },
                oldItem == null ? new List<object>() : new List<object> { oldItem },
                new RowColumnIndex(newIndex < 0 ? -1 : newIndex + 1, 0)));
        }

        private void OnSelectedItemChanged(object item)
        {
            SelectedIndex = item == null ? -1 : IndexOf(item);
        }
    }

    public enum ColumnSizer
    {
        None,
        Star
    }

    /// <summary>
    /// The records of a grid in the order it shows them.
    /// </summary>
    public class RecordsView
    {
        public IReadOnlyList<RecordEntry> Records { get; internal set; } = new List<RecordEntry>();
    }

    public class RecordEntry
    {
        internal RecordEntry(object data)
        {
            Data = data;
        }

        /// <summary>
        /// The item of ItemsSource the record shows.
        /// </summary>
        public object Data { get; }

        public bool IsSelected { get; internal set; }
    }

    public class SortColumnDescription
    {
        public string ColumnName { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }

    public class GroupColumnDescription
    {
        public string ColumnName { get; set; }
    }
}
