using System;
using System.Collections.Generic;
using System.IO;

namespace OMN3.Map
{
    /// <summary>
    /// Marked Serializable, so all private fields, including the bounding box flag, are serialized.
    /// </summary>
    [Serializable]
    public class wgs84Polygon
    {
        private wgs84Rect _boundingBox;
        /// <summary>
        /// Tracks whether _boundingBox has been computed for the current points.
        /// </summary>
        private bool _boundingBoxSet;
        private List<wgs84Pt> _points;
        public wgs84Polygon()
        {
        }
        /// <summary>
        /// Overloads accept a raw Stream or an existing BinaryReader.
        /// </summary>
        public wgs84Polygon(Stream stream)
        {
        }

        public wgs84Polygon(BinaryReader reader)
        {
        }
        public List<wgs84Pt> Points { get{return _points;} set{_points = value;} }
        public wgs84Rect BoundingBox { get; }

        private void SetBoundingBox()
        {}
        public void FromBytes(byte[] bytes)
        {
        }
        public void WriteToStream(Stream stream)
        {
        }
        /// <summary>
        /// Writing takes a Stream or a BinaryWriter, mirroring the two read overloads.
        /// </summary>
        public void WriteToStream(BinaryWriter binary)
        {
        }
        public void ReadFromStream(Stream stream)
        {
        }
        public void ReadFromStream(BinaryReader binary)
        {
        }
    }
}
