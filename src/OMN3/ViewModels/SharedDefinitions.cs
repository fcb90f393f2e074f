using System.Globalization;

namespace OMN3.ViewModels
{
    /// <summary>
    /// Conversions the view models share.
    /// </summary>
    public static class SharedDefinitions
    {
        /// <summary>
        /// Record while the GPS records a tracklog, else read.
        /// </summary>
        public static OMN3.Extensions.AppStates ApplicationState => App.GPSConnectionService.TracklogRecording ? OMN3.Extensions.AppStates.record : OMN3.Extensions.AppStates.read;

        /// <summary>
        /// The number in the text; a percentage as a fraction, e.g. "20 %" gives 0.2.
        /// </summary>
        public static double ConvertStringToDouble(string aValue)
        {
            var text = aValue.Trim();
            if (!text.EndsWith("%"))
                return double.Parse(text, CultureInfo.InvariantCulture);

            return double.Parse(text.TrimEnd('%').Trim(), CultureInfo.InvariantCulture) / 100.0;
        }
    }
}
