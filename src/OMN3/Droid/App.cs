using OMN3.Services;
using Syncfusion.SfPopupLayout.XForms;

namespace OMN3.Droid
{
    /// <summary>
    /// State the pages share: whether the device is connected, and the editor grid's popup.
    /// </summary>
    public static class App
    {
        public static readonly GIS _GIS = new GIS();

        public static bool GetConnected()
        {
            return CoreDeviceServices.Connectivity;
        }

        public class GIS
        {
            public readonly Grid XG = new Grid();
        }

        public class Grid
        {
            /// <summary>
            /// The popup the editor grid's rows open; made by the first tap.
            /// </summary>
            public SfPopupLayout POPView;
        }
    }
}
