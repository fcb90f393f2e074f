// Stand-in for the macOS renderer of Syncfusion's Xamarin data grid
// (Syncfusion.SfDataGrid.XForms.macOS). The grid stand-in keeps its rows itself and has no platform
// renderer to set up.
namespace Syncfusion.SfDataGrid.XForms.macOS
{
    public static class SfDataGridRenderer
    {
        /// <summary>
        /// Sets up the grid's platform renderer before the first grid is shown; here there is none,
        /// so nothing is set up.
        /// </summary>
        public static void Init()
        {
        }
    }
}
