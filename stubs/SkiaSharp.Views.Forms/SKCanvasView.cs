// Stand-in for SKCanvasView of SkiaSharp.Views.Forms, whose platform renderer does not run here.
// InvalidateSurface paints at once, on the calling thread, by raising PaintSurface with a raster
// surface of the view's size; the view keeps the last painted image for the host to show.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        public static readonly BindableProperty EnableTouchEventsProperty =
            BindableProperty.Create(nameof(EnableTouchEvents), typeof(bool), typeof(SKCanvasView), false);

        private SKImage _image;
        private Size _paintedSize;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public event EventHandler<SKTouchEventArgs> Touch;

        public bool EnableTouchEvents
        {
            get => (bool)GetValue(EnableTouchEventsProperty);
            set => SetValue(EnableTouchEventsProperty, value);
        }

        public void InvalidateSurface()
        {
            var image = SurfacePainter.Paint(this, (surface, info) =>
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info)));
            if (image != null)
            {
                _image = image;
            }
        }

        /// <summary>
        /// The image of the last paint; null before the view has been painted.
        /// </summary>
        public SKImage Snapshot()
        {
            return _image;
        }

        /// <summary>
        /// Raises Touch when touch events are enabled; the host calls it for a touch on the view.
        /// </summary>
        protected internal virtual void OnTouch(SKTouchEventArgs e)
        {
            if (EnableTouchEvents)
            {
                Touch?.Invoke(this, e);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (_paintedSize != new Size(width, height))
            {
                _paintedSize = new Size(width, height);
                InvalidateSurface();
            }
        }
    }

    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }
}
