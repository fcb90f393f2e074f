using OMN3.UI;
using TelreTra.Interfaces.CoreWindows;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The GPX editor's window, showing the GEGrid page: the editor's panel over the grid.
    /// </summary>
    public class DEWindow : CoreWindows, IDEWindow
    {
        public DEWindow()
        {
            Page = new GEGrid();
        }

        public void RefreshColumns()
        {
            ((GEGrid)Page).RefreshColumns();
        }
    }
}
