// Stand-in for the drawing surface of SkiaSharp.Views.Forms' views (SkiaSharp.Views.Forms), whose
// platform renderers do not run here: the views paint into a SkiaSharp raster surface in memory.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    internal static class SurfacePainter
    {
        /// <summary>
        /// Paints a raster surface of the view's size with paint and returns the painted image;
        /// null when the view has not been laid out, so there is nothing to paint.
        /// </summary>
        public static SKImage Paint(VisualElement view, Action<SKSurface, SKImageInfo> paint)
        {
            if (view.Width <= 0 || view.Height <= 0)
            {
                return null;
            }

            var info = new SKImageInfo((int)Math.Ceiling(view.Width), (int)Math.Ceiling(view.Height));
            using (var surface = SKSurface.Create(info))
            {
                paint(surface, info);
                surface.Canvas.Flush();
                return surface.Snapshot();
            }
        }
    }
}
