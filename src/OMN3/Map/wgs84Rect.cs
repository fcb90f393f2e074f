/*
 * A rectangle given by a bottom-left and a top-right wgs84Pt. It is stored as the two points in
 * that order (four doubles, 32 bytes) by handing each corner to wgs84Pt's own reader and writer.
 * Centre averages the two corners.
 */
using System;
using System.IO;
using System.Text;

namespace OMN3.Map
{
	[Serializable]
	public struct wgs84Rect
	{
		// ==========================================================
		// private variables				
		private wgs84Pt _BL;
		private wgs84Pt _TR;


		// ==========================================================
		// public properties				
		public wgs84Pt BL { get { return _BL; } set { _BL = value; } }
		public wgs84Pt TR { get { return _TR; } set { _TR = value; } }
		// ----------------------------------------------------------
		public wgs84Pt Centre
		{
			get
			{
				// Averages in degrees, then scales back by one million because the wgs84Pt
				// constructor takes the scaled form: corners at lon 150 and 152 give x =
				// 151000000.
				return new wgs84Pt(((_BL.lon + _TR.lon) / 2) * 1000000, ((_BL.lat + _TR.lat) / 2) * 1000000);
			}
		}


		// ==========================================================
		// Constructor				
		public wgs84Rect(wgs84Pt bl, wgs84Pt tr)
		{
			_BL = bl;
			_TR = tr;
		}

		public wgs84Rect(Stream stream) : this()
		{
			ReadFromStream(stream);
		}

		public wgs84Rect(byte[] bytes) : this()
		{
			FromBytes(bytes);
		}

		public wgs84Rect(BinaryReader binary) : this()
		{
			ReadFromStream(binary);
		}

		// create from doubles, (l,b,r,t)
		public wgs84Rect(double l, double b, double r, double t)
		{
			// The four values go straight into wgs84Pt, so they must already be degrees × 1000000.
			_BL = new wgs84Pt(l, b);
			_TR = new wgs84Pt(r, t);
		}

		// ==========================================================
		// public methods				
		public void FromBytes(byte[] bytes)
		{
			// Errors are swallowed. If the top-right read fails, the bottom-left already read is
			// kept.
			try
			{
				using (MemoryStream stream = new MemoryStream(bytes))
				{
					BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
					_BL.ReadFromStream(reader);
					_TR.ReadFromStream(reader);
				}
			}
			catch
			{
			}
		}

		public void WriteToStream(Stream stream)
		{
			// The writer is flushed but not disposed, so the caller's stream is left open for
			// further writes.
			BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
			WriteToStream(writer);
			writer.Flush();
		}

		public void WriteToStream(BinaryWriter binary)
		{
			_BL.WriteToStream(binary);
			_TR.WriteToStream(binary);
		}

		public void ReadFromStream(Stream stream)
		{
			BinaryReader binary = new BinaryReader(stream, Encoding.Unicode);
			ReadFromStream(binary);
		}

		public void ReadFromStream(BinaryReader binary)
		{
			_BL = new wgs84Pt(binary);
			_TR = new wgs84Pt(binary);
		}

	}// wgs84Rect

}// OMN3.Map
