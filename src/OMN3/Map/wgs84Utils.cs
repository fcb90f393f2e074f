/*
 * Writes lists of rectangles or polygons back to back onto a stream, with no count in front, so a
 * reader must know where the list ends. It also builds the outline of a grid square from its quad
 * code by projecting the corners and points along the vertical edges through OTileSource.OtmToPt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using TelreTra.OGrids;

namespace OMN3.Map
{
	public static class wgs84Utils
	{
		public static void WriteRectanlgesToStream(Stream stream, List<wgs84Rect> rectangles)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			foreach (wgs84Rect rect in rectangles)
			{
				rect.WriteToStream(writer);
			}

			writer.Flush();
			// Closing the BinaryWriter also closes the caller's stream, so nothing more can be
			// written to it afterwards.
			writer.Close();
		}


		public static void WritePolygonsToStream(Stream stream, List<wgs84Polygon> polygons)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			foreach (wgs84Polygon poly in polygons)
			{
				poly.WriteToStream(writer);
			}

			writer.Flush();
			writer.Close();
		}

		public static async Task<wgs84Polygon> Get20Rectangle(string quad)
		{
			// The first two characters minus 18 give e and the third gives n. For example, "214"
			// gives e = 3 and n = 4, a square spanning eastings 1200000–1600000 and northings
			// 800000–1000000.
			int e = int.Parse(quad.Substring(0, 2)) - 18;
			int n = int.Parse(quad.Substring(2, 1));

			wgs84Pt l0b0 = await OTileSource.OtmToPt(e * 400000, n * 200000);
			wgs84Pt l0t0 = await OTileSource.OtmToPt(e * 400000, (n + 1) * 200000);
			wgs84Pt r0b0 = await OTileSource.OtmToPt((e + 1) * 400000, n * 200000);
			wgs84Pt r0t0 = await OTileSource.OtmToPt((e + 1) * 400000, (n + 1) * 200000);

			// Each list starts at one corner, takes the nine points along one vertical edge, then
			// ends at another corner.
			List<wgs84Pt> q1List = new List<wgs84Pt>();
			q1List.Add(l0b0);

			List<wgs84Pt> q2List = new List<wgs84Pt>();
			q2List.Add(l0t0);

			List<wgs84Pt> q3List = new List<wgs84Pt>();
			q3List.Add(r0t0);

			List<wgs84Pt> q4List = new List<wgs84Pt>();
			q4List.Add(r0b0);

			// Nine intermediate points at tenths of the band height follow each vertical edge,
			// since the projected edges need not be straight; tenth = 3 gives northing 200000 × (n +
			// 0.3).
			for (int tenth = 1; tenth < 10; tenth++)
			{
				wgs84Pt l0n = await OTileSource.OtmToPt(e * 400000, (int)(200000.0 * (n + (double)tenth / 10)));
				q1List.Add(l0n);
				q2List.Add(l0n);
				wgs84Pt r0n = await OTileSource.OtmToPt((e + 1) * 400000, (int)(200000.0 * (n + (double)tenth / 10)));
				q3List.Add(r0n);
				q4List.Add(r0n);
			}

			q1List.Add(r0b0);
			q2List.Add(r0t0);
			q3List.Add(l0t0);
			q4List.Add(l0b0);

			// The polygon starts from the first list, and the other three are appended to it in
			// order.
			wgs84Polygon p = new wgs84Polygon(q1List);

			p.Append(q2List);
			p.Append(q3List);
			p.Append(q4List);

			return p;
		}
	} // wgs84Utils

} // OMN3.Map
