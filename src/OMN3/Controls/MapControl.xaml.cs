using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using OMN3.ControlList;
using OMN1;
using OMN1.Helpers;
using ALVATIA.Map;
using OMN2.Mgrs;
using OMN3.Core;
using OMN3.Core.Extensions;
using OMN3.Core.Geodesy;
using OMN3.Core.Helpers;
using TelreTra.Interfaces;
using OMN3XF.Util;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Timer = System.Timers.Timer;

namespace OMN3.Controls
{
    public partial class MapControl : ContentView, IMMC
    {
        /// <summary>
        /// Empty constructor; no handlers or timers are attached here.
        /// </summary>
        public MapControl()
        {
        }

        /// <summary>
        /// Raised for touches while the map is locked; nothing in this class raises it yet.
        /// </summary>
        public event EventHandler LockedMapTouched;

        public float Zoom
        {
            set
            {
                // The float is truncated toward zero, so 2.9 sets zoom level 2, not 3.
                _tileCache.ZoomLevel = (int)(value);
            }
        }

        public bool Locked
        {
            set
            {
            }
        }

        // Re-draw map without blank
        private void TileCacheOnTileLoaded()
        {
            //  InvalidateSurface will redraw while tiles are loading. SpeedRender should be better.
#pragma warning disable 4014
            SpeedRender(false);
#pragma warning restore 4014
        }

        private void BlankBuffer()
        {
            // The buffer is square, so a grid size of 4 gives 16 slots to clear; only row 0 of
            // DisplayTileBitmaps is blanked.
            int maxTileCount = MapThreadData.mGridSize * MapThreadData.mGridSize;

            //  Blank buffer
            lock (MapHelper.mSaveLockObject)
                for (int index = 0; index < maxTileCount; index++)
                    MapHelper.DisplayTileBitmaps[0, index] = null;
        }

        //  Control centre
        public Waypoint CentreWP { get; private set; }

        public ICommand ShowAlertCommand
        {
            set
            {
            }
        }

        void TimerInvalidateSurfaceOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        void TimerInvalidateSurfaceNoInternetOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        void CanvasView_OnPaintSurface(object sender, SKPaintGLSurfaceEventArgs args)
        {
        }

        void OnTouch(object sender, SKTouchEventArgs args)
        {
        }

        /// <summary>
        /// Empty body, so tile-load callbacks and forceRedraw have no effect yet.
        /// </summary>
        public void SpeedRender(bool forceRedraw = true)
        {
        }

        public void ZoomIn()
        {
        }

        public void ZoomOut()
        {
        }

        public void print()
        {
        }
    }
}
