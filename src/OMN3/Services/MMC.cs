using System;
using AppKit;
using CoreGraphics;
using CoreLocation;
using Foundation;
using ALVATIA.Grids.GPs;
using OMN2.GridUtils;
using ALVATIA.Map;
using OMN3.CoreWindows;
using OMN3.Map;
using OMN3.ViewModels;
using OMN3.Views;
using OMN3core.Repositories.Maps;
using TelreTra;
using TelreTra.Interfaces;
using OMN3.Interfaces;
using SkiaSharp;
using static ALVATIA.Map.APIMap;
using SkiaSharp.Views.Mac;
using MapSnakes = OMN2.GridUtils.MapSnakes;
using Size = OMNGraphicsModel.Size;
using Xamarin.Forms.PlatformConfiguration;

namespace OMN3.Services
{
    /// <summary>
    /// Implements IMMC for the map display; the map's state is pushed in through write-only setters
    /// and read back through get-only properties.
    /// </summary>
    public class MMC : IMMC
    {
        public int DisplayOrientation { get; private set; }

        /// <summary>
        /// Write-only: there is no getter, so callers cannot read the zoom back from here.
        /// </summary>
        public float Zoom
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Get-only auto property, so it can be assigned only in the constructor.
        /// </summary>
        public int MapTypeId { get; }
        public Waypoint CentreWP { get; }

        /// <summary>
        /// Write-only like Zoom; the locked state cannot be read back through this property.
        /// </summary>
        public bool Locked
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Instance event; handlers stay referenced by this object until they unsubscribe.
        /// </summary>
        public event EventHandler LockedMapTouched;

        private int gvn;
        private GPGrid_WGS84 centre;
        private float gvo;
        private int mapTypeId;
        private bool gvp;
        private Location location;

        /// <summary>
        /// async void: callers cannot await completion, and an exception thrown here goes to the
        /// synchronization context rather than the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void SpeedRender(bool forceRedraw = true)
        {
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MMC()
        {
        }
    }
}
