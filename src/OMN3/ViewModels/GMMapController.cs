using System;
using System.Threading.Tasks;
using ALVATIA.Map;

namespace OMN3.ViewModels
{
    /// <summary>
    /// Moves the program's map (the IMMC the program registers) for the GPX manager.
    /// </summary>
    public class GMMapController
    {
        private const int MaxZoom = 18;

        /// <summary>
        /// Centres the map on the point and zooms to the level at which the span of latitude, in
        /// degrees, fits the map; a span of 0 zooms in fully. Nothing moves while no map is registered,
        /// or when there is no point (the centre of a file with no points).
        /// </summary>
        public async Task ZoomMapToFitLocationBoundsAsync(double aSpan, Waypoint aCenter, bool aSetGpsCentreOff)
        {
            var map = OMN3.UI.Statics.Map;
            if (map == null || aCenter == null)
                return;
            await map.SetCentreWP(aCenter, aSetGpsCentreOff);
            map.Zoom = aSpan <= 0 ? MaxZoom : (float)Math.Clamp(Math.Floor(Math.Log2(180 / aSpan)), 1, MaxZoom);
        }
    }
}
