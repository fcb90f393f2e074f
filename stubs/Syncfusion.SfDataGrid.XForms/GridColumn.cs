// Stand-in for the columns of Syncfusion's Xamarin data grid (Syncfusion.SfDataGrid.XForms): a
// column shows the property MappingName of each record under its HeaderText; a change of its width
// raises its grid's ColumnResizing.
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public class GridColumn : BindableObject
    {
        public static readonly BindableProperty MappingNameProperty =
            BindableProperty.Create(nameof(MappingName), typeof(string), typeof(GridColumn), null);

        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(GridColumn), null);

        public static readonly BindableProperty WidthProperty =
            BindableProperty.Create(nameof(Width), typeof(double), typeof(GridColumn), double.NaN,
                propertyChanged: (b, o, n) => ((GridColumn)b).Grid?.OnColumnWidthChanged((GridColumn)b));

        public string MappingName
        {
            get => (string)GetValue(MappingNameProperty);
            set => SetValue(MappingNameProperty, value);
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        /// <summary>
        /// The column's width; NaN until it is given one.
        /// </summary>
        public double Width
        {
            get => (double)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        public FontAttributes HeaderFontAttribute { get; set; }

        internal SfDataGrid Grid { get; set; }
    }

    public class GridTextColumn : GridColumn
    {
    }
}
