using System.Collections.Generic;
using Polly;
using TelreTra.Find;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    /// <summary>
    /// One row of the find results grid; the grid's columns show Col1 to Col3. Index is the row's
    /// place among the results.
    /// </summary>
    public class RowPlace
    {
        public int Index { get; set; }

        public string Name { get; set; }
        public string Position { get; set; }

        public double Lat { get; set; }
        public double Lon { get; set; }

        public string Col1 { get; set; }
        public string Col2 { get; set; }
        public string Col3 { get; set; }
        public string Col4 { get; set; }
    }

    

    /// <summary>
    /// Setting Columns raises change notification through SetProperty, so bound views pick up a
    /// replaced column list.
    /// </summary>
    public class ColumnConfig : BaseViewModel
    {
        private IEnumerable<Column> _Columns;

        public IEnumerable<Column> Columns
        {
            set { SetProperty(ref _Columns, value); }
        }

        /// <summary>
        /// The layouts of the three columns.
        /// </summary>
        public CustomColumn Col1 { get; set; }
        public CustomColumn Col2 { get; set; }
        public CustomColumn Col3 { get; set; }

        public bool HasCustomColumns { get; set; }
    }

    /// <summary>
    /// DataField names the RowPlace property a column shows, for example "Col1"; a name matching no
    /// property leaves that column empty.
    /// </summary>
    public class Column
    {
        public string Header { get; set; }
        public string DataField { get; set; }
    }
}
