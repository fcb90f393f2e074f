/*
 * Draws each page rectangle that the print window computes as a 3-pixel blue outline, converting
 * it from the pixels of its own level of detail to the screen of the map being shown.
 */
using System;
using OMN3.Map;
using SkiaSharp;
using TelreTra.Interfaces;

namespace OMN3.macOS.Map
{
    public static partial class DrawUserData
    {
        /// <summary>
        /// Outlines the pages of the print while the print window is open and its page boundaries
        /// are to be shown.
        /// </summary>
        public static void DrawPrintBoxes(SKCanvas canvas, MapRect mapRect)
        {
            var window = App.Resolve<IPrintWindow>();
            if (!App.rtbPrinter.PrintingVM.ShowPageBoundaries || !window.Instantiated())
                return;
            using (var paint = new SKPaint { IsStroke = true, StrokeWidth = 3, Color = SKColors.Blue, IsAntialias = true })
                foreach (var box in window.PrintBoxes())
                {
                    // This scales the box's pixels to the map's level; for example, a box at level
                    // 12 on a map at level 14 is scaled by 2^2 = 4.
                    var scale = Math.Pow(2, mapRect.LevelOfDetail - box._MapTypeZoomID);
                    // Map pixels minus the map's top-left corner, times points per pixel, plus the
                    // pan offset, give a screen coordinate.
                    float Screen(double pixel, float origin, float moving) => (float)((pixel * scale - origin) * mapRect.ZoomPixelsPerPoint) + moving;
                    canvas.DrawRect(SKRect.Create(Screen(box.BL.x, mapRect.Map.TL.X, mapRect.Moving.X), Screen(box.TR.y, mapRect.Map.TL.Y, mapRect.Moving.Y),
                        (float)(box.Width * scale * mapRect.ZoomPixelsPerPoint), (float)(box.Height * scale * mapRect.ZoomPixelsPerPoint)), paint);
                }
        }
    }
}
