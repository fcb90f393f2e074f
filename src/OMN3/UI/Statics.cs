using System.Diagnostics;
using System.Runtime.CompilerServices;
using TelreTra.Interfaces;
using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// What the GPX editor and manager pages ask of the app: its base page, the footer for errors,
    /// and the map's redraw.
    /// </summary>
    public static class Statics
    {
        /// <summary>
        /// The map's layers; GENERAL is the base layer.
        /// </summary>
        public enum EMapLayer
        {
            GENERAL
        }

        /// <summary>
        /// The map the program registers; null while there is none.
        /// </summary>
        public static IMMC Map => App.serviceProvider?.GetService(typeof(IMMC)) as IMMC;

        public static Page GetBasePage()
        {
            return Application.Current?.MainPage;
        }

        /// <summary>
        /// Tells, in the debug output and the main window's footer, where an error was caught.
        /// </summary>
        public static void DebugFooter([CallerMemberName] string aCaller = "")
        {
            var text = $"Error in {aCaller}";
            Debug.WriteLine(text);
            TelreTra.MainPage.FooterInfo?.SetText(text);
        }

        /// <summary>
        /// Redraws the map the program registers, layer by layer; forced or not.
        /// </summary>
        public static void UpdateMapLayersCallback(int aLayer, bool aForceRedraw)
        {
            Map?.SpeedRender(aForceRedraw);
        }
    }
}
