/*
 * Implements IRouteService, taking map positions, menu state and route endpoints, and holds
 * per-instance pointer state beside two semaphores shared by every instance. The static
 * constructor creates both semaphores once, before any instance or static member is used.
 */
using OMN3.Interfaces;
using TelreTra;
using TelreTra.Map;
using TelreTra.OGrids;
using ALVATIA.Map;
using TelreTra.Utils;
using Xamarin.Forms;
using OMN3.Map;
using SkiaSharp;
using System.Threading;

using Point = Xamarin.Forms.Point;

namespace OMN3.Services
{
    class RouteService : IRouteService
    {
        /// <summary>
        /// Static, so one semaphore of each kind serves all instances; each is made with count 1
        /// and maximum 1, so at most one holder at a time.
        /// </summary>
        private static readonly SemaphoreSlim startRouteAccess;
        private static readonly SemaphoreSlim addWaypoitAccess;
        private SKPoint _move;
        private bool _moveSet;
        private SKPoint CurrentMouse;
        /// <summary>
        /// A public field, so other code can read or set the left-button point directly.
        /// </summary>
        public SKPoint LeftMouseDown;
        private bool MenuOpen;
        private SKPoint prevPointRight;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPreviousPointRight(SKPoint point)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetMenuOpen(bool menuOpen)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void EndRoute(MapRect mapRect, double aZoom)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InsertWaypointInRouteOrTrack(OPoint point, MapRect mapRect, int t100PintsinPixels, float aZoom)
        {
        }

        private GPX tGPX;
        private Route tRoute;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RouteService()
        {
        }

        /// <summary>
        /// Runs once per type, so both semaphores exist before any instance is built.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static RouteService()
        {
            startRouteAccess = new SemaphoreSlim(1, 1);
            addWaypoitAccess = new SemaphoreSlim(1, 1);
        }
    }
}
