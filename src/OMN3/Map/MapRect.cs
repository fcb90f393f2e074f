using System.Collections.Generic;
using TelreTra.Interfaces;
using TelreTra.OGrids;
using ALVATIA.Grids.GPs;

namespace OMN3.Map
{
    public partial class MapRect
    {
        private const float minZoom = 0.4f;
        private const float maxZoom = 3;

        private readonly IMapTypeService _mapTypeService;
        private OPointRect _map;
        private float _zoom = 1;
        private OPoint emptyPoint;

        public MapRect()
        {
            // Builds the initial rectangle so that the Map property and the buffer sizes hold
            // values from construction onwards.
            RebuildRect(new OPoint() { X = 170000, Y = 405000 });
        }

        public int BufferWidth { get; private set; }

        /// <summary>
        /// The size of the screen area the map is drawn in, in pixels.
        /// </summary>
        public SkiaSharp.SKSize DisplayArea { get; set; }

        /// <summary>
        /// How far the map is being dragged, in pixels, until the drag ends.
        /// </summary>
        public SkiaSharp.SKPoint Moving { get; set; }
        public int BufferHeight { get; private set; }

        /// <summary>
        /// Maps the zoom range onto a wider scale, e.g. 0.4 gives 3 and 3 gives 16.
        /// </summary>
        public float AbsoluteZoom => 1 + (_zoom * 5);
        public float Zoom
        {
            get => _zoom;
            set
            {
                // Values outside 0.4 to 3 are ignored without any error, so the zoom keeps its old
                // value.
                if (value >= minZoom && value <= maxZoom)
                {
                    // Skips the rebuild when the zoom is unchanged.
                    if (this.Zoom != value)
                    {
                        _zoom = value;
                        RebuildRect();
                    }

                }
            }
        }

        public int LevelOfDetail { get; private set; } = 1;

        public int MaxLevelOfDetail { get; private set; } = 1;
        public int MapTypeId { get; private set; } = 33;


        private OPoint CentrePoint => new OPoint { X = (_map.TL.X + _map.BR.X) / 2, Y = (_map.TL.Y + _map.BR.Y) / 2 };
        public OPointRect Map => _map;

        private void RebuildRect(OPoint pt)
        {
            var wgs84pt = new ALVATIA.Grids.GPs.GPGrid_WGS84(pt);
            // The rectangle is the display's size at the zoom, or 10000 points a side without one.
            float halfWidth = DisplayArea.Width > 0 ? DisplayArea.Width / 2 / _zoom : 5000;
            float halfHeight = DisplayArea.Height > 0 ? DisplayArea.Height / 2 / _zoom : 5000;
            _map = new OPointRect(pt.X - halfWidth, pt.Y - halfHeight, pt.X + halfWidth, pt.Y + halfHeight, MapTypeId, LevelOfDetail);

            // The buffer is sized from the rectangle's extent, truncated to whole units.
            BufferHeight = (int)_map.Height;
            BufferWidth = (int)_map.Width;
        }

        private void RebuildRect()
        {
            RebuildRect(CentrePoint);
        }

        /// <summary>
        /// Shows the map type at the level of detail, centred on the point (in pixels of that level).
        /// </summary>
        public void Show(int aMapTypeId, int aLevelOfDetail, (double X, double Y) aCentre)
        {
            MapTypeId = aMapTypeId;
            LevelOfDetail = aLevelOfDetail;
            RebuildRect(new OPoint { X = (float)aCentre.X, Y = (float)aCentre.Y });
        }

        /// <summary>
        /// Screen pixels a map point takes at the current zoom.
        /// </summary>
        public double ZoomPixelsPerPoint => _zoom;

        /// <summary>
        /// The pixels of the screen a point of the display takes.
        /// </summary>
        public ScreenScale Scaler { get; } = new ScreenScale();

        /// <summary>
        /// The waypoints drawn on the map besides those of the GPX documents, such as live markers.
        /// </summary>
        public List<ALVATIA.Map.Waypoint> Waypoints { get; } = new List<ALVATIA.Map.Waypoint>();

        /// <summary>
        /// The map point of a latitude and longitude at the map's level of detail.
        /// </summary>
        public (double X, double Y) ToMapPoint(double aLatitude, double aLongitude)
        {
            return omn3Functions.Shared.Map.GoogleMaps.LatLonToPixel(aLatitude, aLongitude, LevelOfDetail);
        }

        public class ScreenScale
        {
            public double ScaleValue { get; set; } = 1;
        }

        public void AlterZoom(float alter)
        {
            this.Zoom -= alter;
        }
        public void AddZoom(float alter)
        {
            this.Zoom += alter;
        }
        public void Move(float  x, float  y)
        {
            // The pan offset is scaled by the rectangle's horizontal span before being added to
            // the centre.
            var (point, horizontalSpan) = (this.CentrePoint, this._map.TL.X - this._map.TR.X);
            RebuildRect(new OPoint
            {
                X = point.X + (float)(horizontalSpan * x),
                Y = point.Y + (float)(horizontalSpan * y)
            });
        }
    }
}
