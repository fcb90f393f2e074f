// Stand-in for the event data of Syncfusion's Xamarin data grid (Syncfusion.SfDataGrid.XForms).
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    /// <summary>
    /// A cell's place in the grid: row 0 is the header row, record N is row N + 1.
    /// </summary>
    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; }

        public int ColumnIndex { get; }
    }

    public class GridSelectionChangedEventArgs : EventArgs
    {
        public GridSelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems, RowColumnIndex rowColumnIndex)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
            RowColumnIndex = rowColumnIndex;
        }

        public IList<object> AddedItems { get; }

        public IList<object> RemovedItems { get; }

        /// <summary>
        /// The newly selected row; row -1 when the selection was cleared.
        /// </summary>
        public RowColumnIndex RowColumnIndex { get; }
    }

    public class GridTappedEventArgs : EventArgs
    {
        public GridTappedEventArgs(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Where the grid was tapped, from its left.
        /// </summary>
        public double X { get; }

        /// <summary>
        /// Where the grid was tapped, from its top.
        /// </summary>
        public double Y { get; }
    }

    public class GridLongPressedEventArgs : EventArgs
    {
        public GridLongPressedEventArgs(Point point)
        {
            Point = point;
        }

        /// <summary>
        /// Where the grid was pressed, from its top left.
        /// </summary>
        public Point Point { get; }
    }

    public class GridResizingEventArgs : EventArgs
    {
        public GridResizingEventArgs(int index, double newValue)
        {
            Index = index;
            NewValue = newValue;
        }

        /// <summary>
        /// The index of the column in the grid's Columns.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// The column's new width.
        /// </summary>
        public double NewValue { get; }
    }

    public class GridItemsSourceChangedEventArgs : EventArgs
    {
    }

    public class GridLoadedEventArgs : EventArgs
    {
    }
}
