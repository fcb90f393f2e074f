using Newtonsoft.Json;
using TelreTra.Interfaces;

namespace ALVATIA.Models
{
    /// <summary>
    /// Named display style for a route line, with ARGB colour, width and tick or arrow markers.
    /// </summary>
    public class LineStyle
    {
        /// <summary>
        /// Marks the style as changed since it was last saved.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Colour channels each range from 0 to 255.
        /// </summary>
        private byte _lineAlpha;
        private byte _lineBlue;
        private byte _lineGreen;
        private byte _lineRed;
        /// <summary>
        /// Line width is an int and the setter does not check its range.
        /// </summary>
        private int _lineWidth;
        private bool _markersArrow;
        private bool _markersTick;
        private string _name;


        public LineStyle()
        {
        }

        public LineStyle(string aName)
        {
        }

        public string Name
        {
            set { }
        }

        public bool MarkersTick
        {
            set { }
        }

        public bool MarkersArrow
        {
            set { }
        }

        public byte LineAlpha
        {
            set { }
        }

        public byte LineRed
        {
            set { }
        }

        public byte LineGreen
        {
            set { }
        }

        public byte LineBlue
        {
            set { }
        }

        public int LineWidth
        {
            set { }
        }

        public bool Dirty
        {
            set { }
        }
    }
}
