/*
 * Holds a set of polygons and a bounding box computed lazily from all their points. It gives the
 * box's edges as North, South, West and East, a tile overlap test by quadkey, and a count-prefixed
 * byte form. Replacing Polygons clears the cached box and rebuilds it.
 */
using OMN3.Map;
using TelreTra.Interfaces;
using TelreTra.OGrids;
using System.Collections.Generic;
using ALVATIA.Grids.GPs;
using TelreTra.DataObject;
using ALVATIA.Grids;

namespace OMN3.macOS.Map
{
	public class Coverage
	{
		/// <summary>
		/// The box starts at zeros and stays cached until Polygons is replaced. Changing the list
		/// in place does not refresh it.
		/// </summary>
		wgs84Rect _boundingBox = new wgs84Rect(0, 0, 0, 0); bool _boundingBoxSet = false;
		private List<wgs84Polygon> _polygons = new List<wgs84Polygon>();
		public List<wgs84Polygon> Polygons
		{
			get { return _polygons; }
			set
			{
				_polygons = value;
				_boundingBoxSet = false;
				SetBoundingBox();
			}
		}

		public Coverage(List<wgs84Polygon> polys)
		{
			Polygons = polys;
			SetBoundingBox();
		}
		public wgs84Rect BoundingBox
		{
			get { SetBoundingBox(); return _boundingBox; }
		}

		public wgs84Pt Centre
		{
			get { return BoundingBox.Centre; }
		}

		/// <summary>
		/// Taking the max and min of the corners gives the right edges whichever corner holds the
		/// larger value.
		/// </summary>
		public double North => System.Math.Max(BoundingBox.BL.lat, BoundingBox.TR.lat);
		public double South => System.Math.Min(BoundingBox.BL.lat, BoundingBox.TR.lat);
		public double West => System.Math.Min(BoundingBox.BL.lon, BoundingBox.TR.lon);
		public double East => System.Math.Max(BoundingBox.BL.lon, BoundingBox.TR.lon);

		/// <summary>
		/// Whether the quadkey's tile meets the coverage's bounds; an empty coverage is everywhere.
		/// </summary>
		public bool IntersectsTile(string quadkey)
		{
			if (_polygons == null || _polygons.Count == 0)
				return true;

			var tile = omn3Functions.Shared.Map.GoogleMaps.QuadKeyToTileXY(quadkey);
			// The tile's pixel corners at zoom level quadkey length, with 256-pixel tiles: tile
			// (3,5) spans pixels 768–1024 across and 1280–1536 down.
			var topLeft = omn3Functions.Shared.Map.GoogleMaps.PixelToLatLon(tile.X * 256.0, tile.Y * 256.0, quadkey.Length);
			var bottomRight = omn3Functions.Shared.Map.GoogleMaps.PixelToLatLon((tile.X + 1) * 256.0, (tile.Y + 1) * 256.0, quadkey.Length);
			// Strict comparisons mean a tile that only touches an edge of the box does not count.
			return topLeft.Longitude < East && bottomRight.Longitude > West && bottomRight.Latitude < North && topLeft.Latitude > South;
		}

		/// <summary>
		/// The coverage that a record holds: the number of polygons, then each polygon.
		/// </summary>
		public static Coverage FromBytes(byte[] bytes)
		{
			var polys = new List<wgs84Polygon>();
			// A null array or one shorter than four bytes gives an empty coverage.
			if (bytes != null && bytes.Length >= 4)
				using (var reader = new System.IO.BinaryReader(new System.IO.MemoryStream(bytes)))
				{
					int count = reader.ReadInt32();
					for (int i = 0; i < count; i++)
						polys.Add(new wgs84Polygon(reader));
				}
			return new Coverage(polys);
		}

		public byte[] ToBytes()
		{
			using (var stream = new System.IO.MemoryStream())
			{
				var writer = new System.IO.BinaryWriter(stream);
				// The count is written as an Int32; a null list writes 0 and no polygons.
				writer.Write(_polygons?.Count ?? 0);
				if (_polygons != null)
					foreach (var poly in _polygons)
						poly.WriteToStream(writer);
				writer.Flush();
				return stream.ToArray();
			}
		}

		private void SetBoundingBox()
		{
			if (!_boundingBoxSet)
			{
				if (_polygons == null)
					_boundingBox = new wgs84Rect(0, 0, 0, 0);
				else
				{
					if (_polygons.Count == 0)
						_boundingBox = new wgs84Rect(0, 0, 0, 0);
					else
					{
						// Both corners start at the first point, so a first polygon with no points
						// throws here.
						wgs84Pt tl = _polygons[0].Points[0];
						wgs84Pt br = _polygons[0].Points[0];

						foreach (wgs84Polygon poly in _polygons)
						{
							foreach (wgs84Pt p in poly.Points)
							{
								// tl gathers the least lon and greatest lat, and br the greatest
								// lon and least lat. The setters take scaled values, hence ×
								// 1000000. Points (1,5) and (3,2) in degrees give tl (1,5) and br
								// (3,2).
								if (p.lon < tl.lon)
									tl.X = p.lon * 1000000;
								if (p.lon > br.lon)
									br.X = p.lon * 1000000;
								if (p.lat < br.lat)
									br.Y = p.lat * 1000000;
								if (p.lat > tl.lat)
									tl.Y = p.lat * 1000000;
							}
						}

						// tl becomes BL and br becomes TR, so BL holds the northern latitude;
						// North and South use Max and Min to allow for this.
						_boundingBox = new wgs84Rect(tl, br);
					}

					// When _polygons is null the flag stays false, so the box is rebuilt on every
					// read.
					_boundingBoxSet = true;
				}
			}
		}
	}
}
