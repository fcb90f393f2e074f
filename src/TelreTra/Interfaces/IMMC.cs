/*
 * Declares the map control's state, namely centre, zoom, map type, lock, location and centre
 * waypoint, with several set through Task-returning methods, plus redraw, rotation, map change and
 * waypoint adding.
 */
using System.Threading.Tasks;
using ALVATIA.Grids.GPs;
using ALVATIA.Map;
using OMN3.Map;

namespace TelreTra.Interfaces {
    public interface IMMC {
        Task<GPGrid_WGS84> GetCentreAsync ();
        /// <summary>
        /// SetCentre and SetCentreWP both default SetGPSCentreOff to true when a caller leaves it
        /// out.
        /// </summary>
        Task SetCentre (GPGrid_WGS84 value, bool SetGPSCentreOff = true);

        float Zoom { get; set; }

        int MapTypeId { get; }
        Task SetMapTypeId (int value);

        bool Locked { get; set; }

        Task<Location> GetLocation ();
        Task SetLocation (Location value);

        Waypoint CentreWP { get; }
        Task SetCentreWP (Waypoint value, bool SetGPSCentreOff = true);

        void SpeedRender (bool forceRedraw = true);

        Task CentreOnGpx (GPX aGpx);

        int Rotation ();

        Task ChangeMap (int mtzi);

        Task AddWaypointAsync (GPGrid_WGS84 wGS84);
    }
}
