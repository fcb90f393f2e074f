/*
 * Pairs a coverage with a flag saying whether it reaches its map type's whole coverage. Both are
 * plain settable properties with no checks.
 */
using OMN3.Map;
using TelreTra.Interfaces;
using TelreTra.OGrids;
using ALVATIA.Grids.GPs;
using TelreTra.DataObject;
using ALVATIA.Grids;


namespace OMN3.macOS.Services
{
	class MyCoverage
	{
		private bool _isFullCoverage = false;
		private OMN3.macOS.Map.Coverage _MapCoverage;
		public bool FullCoverage { get { return _isFullCoverage; } set { _isFullCoverage = value; } }
		public OMN3.macOS.Map.Coverage Coverage { get { return _MapCoverage; } set { _MapCoverage = value; } }
	}
}
