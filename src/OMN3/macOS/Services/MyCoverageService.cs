using TelreTra.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelreTra.OGrids;
using OMN3.Map;
using ALVATIA.Grids.GPs;
using TelreTra.DataObject;
using ALVATIA.Grids;

namespace OMN3.macOS.Services
{
	/// <summary>
	/// Keeps the coverage of the installed maps of each map type, by map type id.
	/// </summary>
	public class MyCoverageService : IMyCoverageService
	{
		Dictionary<int, MyCoverage> _coverages = new Dictionary<int, MyCoverage>();

		/// <summary>
		/// Reads the coverage of the installed maps of every map type. It is full when it reaches
		/// as far as the map type's own coverage in every direction.
		/// </summary>
		public async Task InitAsync()
		{
			var database = App.Resolve<IDatabaseService>();
			var myMaps = App.Resolve<IMyMapsService>();
			var coverages = new Dictionary<int, MyCoverage>();
			foreach (int mapTypeId in await database.GetMapTypeIdsAsync())
			{
				var installed = await myMaps.InstalledCoverages(mapTypeId);
				if (installed.Count == 0)
					continue;
				var coverage = new OMN3.macOS.Map.Coverage(installed.SelectMany(c => c.Polygons).ToList());
				var whole = (await database.GetMapTypeAsync(mapTypeId))?.AlertContourCoverage;
				coverages[mapTypeId] = new MyCoverage
				{
					Coverage = coverage,
					FullCoverage = whole != null && coverage.North >= whole.North && coverage.South <= whole.South
						&& coverage.West <= whole.West && coverage.East >= whole.East
				};
			}
			_coverages = coverages;
		}

		public bool HasFullCoverage(int mapTypeId)
		{
			return _coverages.TryGetValue(mapTypeId, out var myCoverage) && myCoverage.FullCoverage;
		}

		public List<int> MapTypeIdsAtLocation(wgs84Pt wgps84)
		{
			return _coverages.Where(x => x.Value.Coverage.Polygons.Any(p => Contains(p, wgps84))).Select(x => x.Key).ToList();
		}

		public OMN3.macOS.Map.Coverage Coverage(int mapTypeId)
		{
			return _coverages.TryGetValue(mapTypeId, out var myCoverage) ? myCoverage.Coverage : null;
		}

		public void Reset()
		{
			_coverages.Clear();
		}

		/// <summary>
		/// Whether the point is inside the polygon: a line from it eastward crosses the polygon's
		/// edges an odd number of times.
		/// </summary>
		private static bool Contains(wgs84Polygon polygon, wgs84Pt point)
		{
			bool inside = false;
			var points = polygon.Points;
			for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
			{
				if ((points[i].lat > point.lat) != (points[j].lat > point.lat)
					&& point.lon < (points[j].lon - points[i].lon) * (point.lat - points[i].lat) / (points[j].lat - points[i].lat) + points[i].lon)
					inside = !inside;
			}
			return inside;
		}
	}
}
