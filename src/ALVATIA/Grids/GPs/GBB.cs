/*
 * Holds a list of grid-point pairs and reads or writes it in one binary layout: an Int32 count,
 * then each pair's two GP records in order. The file, stream and byte-array constructors all lead
 * into LoadFromStream(BinaryReader), and SaveToFile leads into SaveToStream, so both ends of the
 * format live in those two methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// This is a geodesic bounding box
    /// </summary>
    [Serializable]
    public class GBB
    {
        private const int ObjType = 3;
        public List<Tuple<GP, GP>> GPRects;
        private int ObjVersion;

        public GBB()
        {
            // GDS parameters - self initialization
            GPRects = new List<Tuple<GP,GP>>();
        }


        public GBB(string aFileName)
        {
            GPRects = new List<Tuple<GP, GP>>();

            LoadFromFile(aFileName);
        }

        public GBB(Stream aStream)
        {
            GPRects = new List<Tuple<GP, GP>>();

            LoadFromStream(aStream);
        }

        public GBB(byte[] bytes) : this (new MemoryStream(bytes))
        { }

        public void LoadFromFile(string filename)
        {
            using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                LoadFromStream(fileStream);
            }
        }

        public void LoadFromStream(Stream stream)
        {
            // Disposing this reader also closes the stream it wraps, so a stream passed to
            // GBB(Stream) or LoadFromStream(Stream) is closed once loading ends.
            using (BinaryReader reader = new BinaryReader(stream, Encoding.Default))
            {
                LoadFromStream(reader);
            }
        }

        public void LoadFromStream(BinaryReader aReader)
        {
            // A null reader returns here and leaves the pairs already held in place.
            if (aReader == null)
                return;

            // All grid points
            int count = aReader.ReadInt32();

            // The list is replaced, not appended to, so a load discards any pairs held before it.
            GPRects = new List<Tuple<GP, GP>>();
            for (int index = 0; index < count; index++)
            {
                GPRects.Add(new Tuple<GP, GP>(new GP(aReader), new GP(aReader)));
            }
        }

        public void SaveToFile(string filename)
        {
            using (FileStream fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write))
            using (BinaryWriter writer = new BinaryWriter(fileStream))
            {
                SaveToStream(writer);
            }
        }

        public void SaveToStream(BinaryWriter aWriter)
        {
            aWriter.Write(GPRects.Count);
            // Every tuple and both of its items must be non-null, because each item is written
            // through its own CustomSaveToStream.
            foreach(var t in GPRects)
            {
                t.Item1.CustomSaveToStream(aWriter);
                t.Item2.CustomSaveToStream(aWriter);
            }
        }
    }
}
