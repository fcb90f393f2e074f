/*
 * Forwards map state and commands to the one map held in the static StaticDataNew.Map, so every
 * MMC instance reads and drives that same map. Zoom and Locked keep no value of their own: each
 * get reads the map and each set writes to it. The Task-returning methods hand back the map's own
 * task, so awaiting them waits on the map's work.
 */
using System;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using ALVATIA.Grids.GPs;
using ALVATIA.Map;
using OMN3.CoreWindows;
using OMN3.Map;
using OMN3.Utils;
using OMN3.ViewModels;
using TelreTra;
using TelreTra.Interfaces;
using OMN3.Interfaces;
using SkiaSharp;
using Xamarin.Forms.PlatformConfiguration;

namespace OMN3.Services
{
    /// <summary>
    /// Implements IMMC over the map the home page shows (StaticDataNew.Map): its state is pushed in
    /// through the setters and read back through the getters.
    /// </summary>
    public class MMC : IMMC
    {
        public int DisplayOrientation { get; private set; }

        /// <summary>
        /// Each get reads the map's current zoom, so a zoom changed on the map directly shows here
        /// at once.
        /// </summary>
        public float Zoom
        {
            get => StaticDataNew.Map.Zoom;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                StaticDataNew.Map.Zoom = value;
            }
        }

        /// <summary>
        /// Read-only here; a new map type or centre waypoint goes through SetMapTypeId or
        /// SetCentreWP.
        /// </summary>
        public int MapTypeId => StaticDataNew.Map.MapTypeId;
        public Waypoint CentreWP => StaticDataNew.Map.CentreWP;

        public bool Locked
        {
            get => StaticDataNew.Map.Locked;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                StaticDataNew.Map.Locked = value;
            }
        }

        public event EventHandler LockedMapTouched;

        private int gvn;
        private GPGrid_WGS84 centre;
        private float gvo;
        private int mapTypeId;
        private bool gvp;
        private Location location;

        /// <summary>
        /// Runs the map's render at once, without awaiting anything; forceRedraw defaults to true,
        /// while the print service's view-model handler passes false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void SpeedRender(bool forceRedraw = true)
        {
            StaticDataNew.Map.SpeedRender(forceRedraw);
        }

        public Task<GPGrid_WGS84> GetCentreAsync() => StaticDataNew.Map.GetCentreAsync();

        /// <summary>
        /// SetGPSCentreOff defaults to true and is passed to the map unchanged.
        /// </summary>
        public Task SetCentre(GPGrid_WGS84 value, bool SetGPSCentreOff = true) => StaticDataNew.Map.SetCentre(value, SetGPSCentreOff);

        public Task SetMapTypeId(int value) => StaticDataNew.Map.SetMapTypeId(value);

        public Task<Location> GetLocation() => StaticDataNew.Map.GetLocation();

        public Task SetLocation(Location value) => StaticDataNew.Map.SetLocation(value);

        public Task SetCentreWP(Waypoint value, bool SetGPSCentreOff = true) => StaticDataNew.Map.SetCentreWP(value, SetGPSCentreOff);

        public Task CentreOnGpx(GPX aGpx) => StaticDataNew.Map.CentreOnGpx(aGpx);

        /// <summary>
        /// A method rather than a property, so each call asks the map afresh.
        /// </summary>
        public int Rotation() => StaticDataNew.Map.Rotation();

        public Task ChangeMap(int mtzi) => StaticDataNew.Map.ChangeMap(mtzi);

        public Task AddWaypointAsync(GPGrid_WGS84 wGS84) => StaticDataNew.Map.AddWaypointAsync(wGS84);


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MMC()
        {
        }
    }
}
