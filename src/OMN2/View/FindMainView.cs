using ALVATIA.Grids.GPs;
using OMN3.Utils;

namespace OMN2.View
{
    public static class FindMainView
    {
        /// <summary>
        /// Centres the map on the position the UTM search read, or else on the place the find
        /// found; nothing happens before either is known.
        /// </summary>
        public static void FindPopUpLandOnLocation(bool isUTM = false)
        {
            var location = isUTM
                ? new GPGrid_WGS84 { Latitude = ViewUtils.UTMSearch?.Latitude, Longitude = ViewUtils.UTMSearch?.Longitude }
                : StaticDataNew.FindPlaceResult;
            if (location?.Latitude != null && location.Longitude != null)
                _ = StaticDataNew.Map.SetCentre(location);
        }
    }
}
