/*
 * Two small holder classes: one stores a touch manipulation mode and the other stores a previous
 * and a new SkiaSharp point.
 */
using SkiaSharp;

namespace OMN3.Utils
{
    public class TouchManipulationManager
    {
        private TouchManipulationMode mMode;

        public TouchManipulationMode Mode
        {
            set => mMode = value;
        }
    }

    /// <summary>
    /// Internal class whose two points are set through write-only properties.
    /// </summary>
    class TouchManipulationInfo
    {
        SKPoint prevPt;
        SKPoint newPt;

        public SKPoint PreviousPoint
        {
            set => prevPt = value;
        }

        public SKPoint NewPoint
        {
            set => newPt = value;
        }
    }
}
