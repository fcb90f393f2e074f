/*
 * Reads a GeoJSON-like feature collection from fames.json in the documents folder and turns parts
 * of its MultiPolygon and MultiLineString features into wgs84Polygon point lists. For each part,
 * the edges between consecutive points, including the edge that closes back to the first point,
 * are counted in a dictionary keyed by SideFromGbb.Key. A part is kept when at least four edges
 * are seen at most twice and the feature's properties.type is one of the listed kinds. A kept
 * part's coordinates are then copied in order, each multiplied by 1,000,000.
 */
using ALVATIA.Grids;
using OMN3.Map;
using ALVATIA.Grids.GPs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using faster.Testing;

namespace TelreTra.Map
{
	public static class wgs84GbbUtils
	{
		/// <summary>
		/// The first sighting of a key stores the side with Count 0, and each repeat adds one, so
		/// Count is the number of extra sightings.
		/// </summary>
		private static void ProcessSideFromGbb(SideFromGbb sideFromGbb, Dictionary<string, SideFromGbb> sides)
		{
			if (sides.ContainsKey(sideFromGbb.Key))
			{
				sides[sideFromGbb.Key].Count++;
			}
			else
			{
				sides.Add(sideFromGbb.Key, sideFromGbb);
			}
		}

		public static async Task<List<wgs84Polygon>> GbbToUtm33()
		{
			var polys = new List<wgs84Polygon>();

			var jsonFilepath = Path.Combine(Constants.DocumentsFolderPath, "fames.json");

			// Reading and parsing sit outside any try, so a missing file or malformed JSON reaches
			// the caller as an exception.
			var jsonString = File.ReadAllText(jsonFilepath);

			var gbbFeatureCollection = Newtonsoft.Json.JsonConvert.DeserializeObject<GbbFeatureCollection>(jsonString);

			if (gbbFeatureCollection.type != null && gbbFeatureCollection.type == "FeatureCollection")
			{
				// The whole collection is processed once, so each kept polygon appears once in the
				// result.
				for (int z = 0; z < 1; z++)
				{
					foreach (var gbbFeature in gbbFeatureCollection.features)
					{
						if (gbbFeature.geometry.type == "MultiPolygon" || gbbFeature.geometry.type == "MultiLineString")
						{
							// Each coordinate entry is checked on its own, and on success that
							// entry is converted, so a feature with several parts gives one polygon
							// per part.
							for (int iPoly = 0; iPoly < gbbFeature.geometry.coordinates.Count; iPoly++)
							{
								var sides = new Dictionary<string, SideFromGbb>();

								using (var wgsToUtm = new WgsToUtmConversion())
								{
									if (gbbFeature.geometry.type == "MultiPolygon")
									{
										var poly = gbbFeature.geometry.coordinates[iPoly];

										// Outer rings:
										for (int iRing = 0; iRing < poly.Count; iRing++)
										{
											var ring = poly[iRing];

											for (var g1 = 0; g1 < ring.Count; g1++)
											{
												// The last point is paired with ring[0] to close the
												// ring, and all rings of a part share one
												// dictionary; a square stored as five points, the
												// last repeating the first, also gets a zero-length
												// side and so yields five distinct keys.
												wgs84GbbUtils.ProcessSideFromGbb(new SideFromGbb(ring[g1][0], ring[g1][1],
													((g1 + 1) < ring.Count) ? ring[g1 + 1][0] : ring[0][0], ((g1 + 1) < ring.Count) ? ring[g1 + 1][1] : ring[0][1]), sides);
											}
										}
									}
									else
									{
										var line = gbbFeature.geometry.coordinates[iPoly];

										for (var g = 0; g < line.Count; g++)
										{
											// A line is closed the same way, with its last point
											// paired with line[0], so even an open line counts an
											// edge back to its start.
											wgs84GbbUtils.ProcessSideFromGbb(new SideFromGbb(line[g][0], line[g][1],
												((g + 1) < line.Count) ? line[g + 1][0] : line[0][0], ((g + 1) < line.Count) ? line[g + 1][1] : line[0][1]), sides);
										}
									}

									var countedSides = 0;

									for (var k = 0; k < sides.Count; k++)
									{
										// A Count above 1 means the side was seen three or more
										// times, and only such sides are left out of countedSides.
										if (sides.Values.ElementAt(k).Count > 1) continue;

										countedSides++;
									}

									// A part with fewer than four qualifying sides is dropped; a
									// triangle given as three distinct points yields three sides
									// and is skipped.
									if (countedSides >= 4)
									{

										string polyType = null;

										// Only the six listed values give a type, and a CityBlock
										// whose block_type is Park becomes Park; any other value,
										// or a null type, leaves polyType null and the part is not
										// added.
										if (gbbFeature.properties.type != null)
										{

											if (gbbFeature.properties.type == "Shop")
											{
												polyType = @"Shop";
											}
											else if (gbbFeature.properties.type == "Road")
											{
												polyType = @"Road";
											}
											else if (gbbFeature.properties.type == "CityBlock")
											{
												if (gbbFeature.properties.block_type == "Park")
												{
													polyType = @"Park";
												}
												else
												{
													polyType = @"CityBlock";
												}
											}
											else if (gbbFeature.properties.type == "AeroWay")
											{
												polyType = @"AeroWay";
											}
											else if (gbbFeature.properties.type == "Trainway")
											{
												polyType = @"Trainway";
											}
											else if (gbbFeature.properties.type == "BicycleWay")
											{
												polyType = @"BicycleWay";
											}
										}

										wgs84Polygon gbbConverted = null;

										if (!polyType.isNull())
										{
											gbbConverted = new wgs84Polygon();

											if (gbbFeature.geometry.type == "MultiPolygon")
											{
												// This loop runs once, with q equal to iPoly, so
												// only the current part's rings are copied, each
												// ring appended in turn.
												for (var q = iPoly; q == iPoly; q++)
												{
													// Outer rings:
													for (int r = 0; r < (gbbFeature.geometry.coordinates[q] as List<List<double[]>>).Count; r++)
													{
														var outerRing = (gbbFeature.geometry.coordinates[q] as List<List<double[]>>)[r];

														// Index 0 is taken as x and index 1 as y, and each
														// is multiplied by 1,000,000, so 13.5 is passed to
														// wgs84Pt as 13500000.
														for (var s = 0; s < outerRing.Count; s += 1)
														{
															// Each point is added to the polygon's points,
															// in ring order.
															gbbConverted.Points.Add(new wgs84Pt(
																outerRing[s][0] * 1000000, outerRing[s][1] * 1000000));
														}
													}
												}
											}
											else
											{
												// For line strings the line of this part,
												// coordinates[iPoly], is converted.
												for (int j = 0; j < (gbbFeature.geometry.coordinates[iPoly] as List<double[]>).Count; j += 1)
												{
													gbbConverted.Points.Add(new wgs84Pt(
														(gbbFeature.geometry.coordinates[iPoly] as List<double[]>)[j][0] * 1000000, (gbbFeature.geometry.coordinates[iPoly] as List<double[]>)[j][1] * 1000000));
												}

											}
										}

										if (!gbbConverted.isNull())
										{
											polys.Add(gbbConverted);
										}
									}
								}
							}
						}
					}
				}
			}

			return polys;
		}
	}

	/// <summary>
	/// Holds one edge with its end points ordered by y, lower first, so an edge and its reverse
	/// produce the same Key whenever their y values differ; Count is the repeat counter kept by
	/// ProcessSideFromGbb.
	/// </summary>
	public class SideFromGbb
	{
		private double _x1;
		private double _y1;
		private double _x2;
		private double _y2;
		private int _cnt;

		/// <summary>
		/// Applies the same y ordering to the xValue and yValue of gp1 and gp2.
		/// </summary>
		public SideFromGbb(GP gp1, GP gp2)
		{
			_x1 = (gp1.yValue < gp2.yValue) ? gp1.xValue : gp2.xValue;
			_y1 = (gp1.yValue < gp2.yValue) ? gp1.yValue : gp2.yValue;
			_x2 = (gp1.yValue < gp2.yValue) ? gp2.xValue : gp1.xValue;
			_y2 = (gp1.yValue < gp2.yValue) ? gp2.yValue : gp1.yValue;
		}

		/// <summary>
		/// When y1 equals y2 the comparison is false and the second point is stored first, so
		/// (0,5)-(4,5) is kept as (4,5),(0,5).
		/// </summary>
		public SideFromGbb(double x1, double y1, double x2, double y2)
		{
			_x1 = (y1 < y2) ? x1 : x2;
			_y1 = (y1 < y2) ? y1 : y2;
			_x2 = (y1 < y2) ? x2 : x1;
			_y2 = (y1 < y2) ? y2 : y1;
		}

		/// <summary>
		/// The four numbers' ToString forms are joined with no separator; the side from (10,2) to
		/// (3,1), stored as (3,1),(10,2), has the key "31102".
		/// </summary>
		public string Key
		{
			get
			{
				return X1Y1 + X2Y2;
			}
		}

		public string X1Y1
		{
			get
			{
				return _x1.ToString() + _y1.ToString();
			}
		}

		public string X2Y2
		{
			get
			{ return _x2.ToString() + _y2.ToString(); }
		}


		public double X1
		{
			get
			{
				return _x1;
			}

			set
			{
				_x1 = value;
			}
		}

		public double Y1
		{
			get
			{
				return _y1;
			}

			set
			{
				_y1 = value;
			}
		}

		public double X2
		{
			get
			{
				return _x2;
			}

			set
			{
				_x2 = value;
			}
		}

		public double Y2
		{
			get
			{
				return _y2;
			}

			set
			{
				_y2 = value;
			}
		}

		public int Count
		{
			get
			{
				return _cnt;
			}

			set
			{
				_cnt = value;
			}
		}
	}
}
