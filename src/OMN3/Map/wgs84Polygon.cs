/*
 * Holds a polygon outline as a list of wgs84Pt points with a cached bounding box. Its binary form
 * is a 32-bit point count followed by each point's own serialization. Appending or reading points
 * clears the cache flag, so the next BoundingBox read recomputes the box. Setting Points leaves
 * the flag as it is.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace OMN3.Map
{
    [Serializable]
    public class wgs84Polygon
    {
        private wgs84Rect _boundingBox;
        private bool _boundingBoxSet;
        private List<wgs84Pt> _points = new List<wgs84Pt>();
        public wgs84Polygon()
        {
        }
        public wgs84Polygon(Stream stream)
        {
            ReadFromStream(stream);
        }

        public wgs84Polygon(BinaryReader reader)
        {
            ReadFromStream(reader);
        }

        public wgs84Polygon(List<wgs84Pt> points)
        {
            // Copies the list, so later changes to the caller's list do not affect the polygon.
            _points = new List<wgs84Pt>(points);
        }

        /// <summary>
        /// Adds the points to the end of the outline.
        /// </summary>
        public void Append(List<wgs84Pt> points)
        {
            _points.AddRange(points);
            _boundingBoxSet = false;
        }
        public List<wgs84Pt> Points { get{return _points;} set{_points = value;} }
        /// <summary>
        /// The section of the map's index the polygon outlines.
        /// </summary>
        public int SectionId { get; set; }
        public wgs84Rect BoundingBox { get { SetBoundingBox(); return _boundingBox; } }

        private void SetBoundingBox()
        {
            // A null or empty list leaves the box at its earlier or default value and the flag
            // unset, so each read checks again.
            if (_boundingBoxSet || _points == null || _points.Count == 0)
                return;
            double left = _points[0].lon, right = left, bottom = _points[0].lat, top = bottom;
            foreach (var p in _points)
            {
                left = Math.Min(left, p.lon);
                right = Math.Max(right, p.lon);
                bottom = Math.Min(bottom, p.lat);
                top = Math.Max(top, p.lat);
            }
            // Bounds are scanned in degrees and scaled by one million, in left, bottom, right, top
            // order. For example, longitudes 2.1 and 2.4 give left 2100000 and right 2400000.
            _boundingBox = new wgs84Rect(left * 1000000, bottom * 1000000, right * 1000000, top * 1000000);
            _boundingBoxSet = true;
        }
        public void FromBytes(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
                ReadFromStream(stream);
        }
        public void WriteToStream(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            WriteToStream(writer);
            // Flushes without disposing the writer, so the caller's stream stays open.
            writer.Flush();
        }
        public void WriteToStream(BinaryWriter binary)
        {
            // A null list writes a count of 0, which reads back as an empty list.
            binary.Write(_points?.Count ?? 0);
            if (_points != null)
                foreach (var p in _points)
                    p.WriteToStream(binary);
        }
        public void ReadFromStream(Stream stream)
        {
            ReadFromStream(new BinaryReader(stream));
        }
        public void ReadFromStream(BinaryReader binary)
        {
            int count = binary.ReadInt32();
            // The list is replaced rather than appended to, with the stored count as its capacity.
            _points = new List<wgs84Pt>(count);
            for (int i = 0; i < count; i++)
                _points.Add(new wgs84Pt(binary));
            _boundingBoxSet = false;
        }
    }
}
