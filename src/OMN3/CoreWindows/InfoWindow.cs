using ALVATIA.Map;
using OMN3.UI;
using TelreTra.Interfaces.CoreWindows;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The window with the information of the item selected in the editor, the InfoPanel page.
    /// </summary>
    public class InfoWindow : CoreWindows, IInfoWindow
    {
        public InfoWindow()
        {
            Page = new InfoPanel();
        }

        /// <summary>
        /// The editor grid's columns follow the column choice.
        /// </summary>
        public void RefreshColumns()
        {
            GPXManager.RefreshGEColumns?.Invoke();
        }
    }
}
