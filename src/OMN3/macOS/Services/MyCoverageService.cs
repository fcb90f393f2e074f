using TelreTra.Interfaces;
using System.Collections.Generic;
using TelreTra.OGrids;
using OMN3.Map;
using ALVATIA.Grids.Tools;
using ALVATIA.Grids.GPs;
using TelreTra.DataObject;
using ALVATIA.Grids;

namespace OMN3.macOS.Services
{
	/// <summary>
	/// Keeps coverages by integer key; Reset currently leaves the dictionary untouched.
	/// </summary>
	public class MyCoverageService : IMyCoverageService
	{
		Dictionary<int, MyCoverage> _coverages = new Dictionary<int, MyCoverage>();

		public void Reset()
		{

		}
	}
}
