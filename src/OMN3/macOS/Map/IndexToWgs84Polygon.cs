/*
 * Builds outline data for map sections. LoadWgs84CornersAsync turns each level-10 tile rectangle
 * of the shared collection into a polygon with its section id and two corners. Polygon keeps tile
 * points and tallies sides in a dictionary keyed by coordinate strings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMN3.Map;
using TelreTra.Interfaces;
using TelreTra.Map;
using TelreTra.OGrids;

namespace OMN3.macOS.Map
{
    public static class IndexToWgs84Polygon
    {
        /// <summary>
        /// The map type is loaded once and used for every section. Each polygon gets only the
        /// top-left and bottom-right corners, in that order.
        /// </summary>
        public static async Task<List<wgs84Polygon>> LoadWgs84CornersAsync(int mapTypeId)
        {
            var mapTypeService = App.Resolve<IMapTypeService>();
            var list = new List<wgs84Polygon>();
            var mapType = await mapTypeService.GetMapTypeAsync(mapTypeId);
            foreach (var tileRect in OTileRectCollection.Collection)
            {
                if (tileRect.LevelOfDetail != 10)
                    continue;

                var polygon = new wgs84Polygon
                {
                    SectionId = tileRect.SectionId
                };

                var topLeftCorner = GridGraph.GetWgs84FromTile(tileRect.TopLeftTile, mapType);
                polygon.Points.Add(topLeftCorner);
                var bottomRightCorner = GridGraph.GetWgs84FromTile(tileRect.BottomRightTile, mapType);
                polygon.Points.Add(bottomRightCorner);
                list.Add(polygon);
            }
            return list;
        }

    }

    public struct Polygon
    {
        List<OTile> _points;

        public List<OTile> Points
        {
            set => _points = value;
        }

        /// <summary>
        /// When the dictionary already has the side's start or end point as a key, that entry's
        /// Count is raised; the start point is checked first. Otherwise the side is added under its
        /// full four-coordinate key. Side is a class, so the stored entry itself changes.
        /// </summary>
        static void ProcessSide(Side side, Dictionary<string, Side> _pointsFromGbb)
        {
            Side value;
            if (_pointsFromGbb.ContainsKey(side.X1Y1))
            {
                value = _pointsFromGbb[side.X1Y1];
                value.Count += 1;
            }
            else if (_pointsFromGbb.ContainsKey(side.X2Y2))
            {
                value = _pointsFromGbb[side.X2Y2];
                value.Count += 1;
            }
            else
            {
                _pointsFromGbb.Add(side.Key, side);
            }
        }

        class Side
        {
            readonly double _x1;
            readonly double _y1;
            readonly double _x2;
            readonly double _y2;
            int _count;

            public Side(double x1, double y1, double x2, double y2)
            {
                _x1 = x1;
                _y1 = y1;
                _x2 = x2;
                _y2 = y2;
            }

            /// <summary>
            /// Keys use default double formatting, so two sides match only when their text forms
            /// are identical.
            /// </summary>
            public string Key => $"{_x1}, {_y1}, {_x2}, {_y2}";
            public string X1Y1 => $"{_x1}, {_y1}";
            public string X2Y2 => $"{_x2}, {_y2}";
            public double X1 => _x1;
            public double Y1 => _y1;
            public double X2 => _x2;
            public double Y2 => _y2;
            public int Count { internal get => _count; set => _count = value; }
        }
    }
}
