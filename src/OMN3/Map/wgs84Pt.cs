/*
 * Holds a point as two doubles scaled by one million, x for longitude and y for latitude. It is
 * read and written as two doubles, x then y (16 bytes), through a Stream, a BinaryReader or a byte
 * array, and every read path ends in the BinaryReader overload.
 */
using System;
using System.Text;
using System.IO;


namespace OMN3.Map
{
	[Serializable]
	public struct wgs84Pt
	{
		/// <summary>
		/// Values are kept in scaled form: _x = 151200000 reads back as lon 151.2. The X and Y
		/// setters take this scaled form, not degrees.
		/// </summary>
		private double _x; private double _y;

		public wgs84Pt(double x, double y) { _x = x; _y = y; }
		public wgs84Pt(Stream stream) : this() { ReadFromStream(stream); }
		public wgs84Pt(BinaryReader reader) : this() { ReadFromStream(reader); }
		public wgs84Pt(byte[] bytes) : this() { FromBytes(bytes); }

		public double X { set { _x = value; } }
		public double lon { get { return _x / 1000000; } }
		public double Y { set { _y = value; } }
		public double lat { get { return _y / 1000000; } }
		/// <summary>
		/// Height in metres; not written to streams.
		/// </summary>
		public double DHeight { get; set; }

		/// <summary>
		/// Any read failure, such as an array shorter than 16 bytes, is swallowed. A value already
		/// read keeps its new value and the rest stay as they were.
		/// </summary>
		public void FromBytes(byte[] bytes)
		{
			try
			{
				using (MemoryStream stream = new MemoryStream(bytes))
				{
					ReadFromStream(stream);
				}
			}
			catch
			{
			}
		}

		public void WriteToStream(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
			WriteToStream(writer);
			writer.Flush();
		}
		public void WriteToStream(BinaryWriter binary)
		{
			binary.Write(_x);
			binary.Write(_y);
		}
		public void ReadFromStream(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
			ReadFromStream(reader);
		}
		public void ReadFromStream(BinaryReader binary)
		{
			_x = binary.ReadDouble();
			_y = binary.ReadDouble();
		}
	} // wgs84Pt

} // OMN3.Map
