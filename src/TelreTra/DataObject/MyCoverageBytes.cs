using System.Runtime.CompilerServices;

using SQLite;

namespace TelreTra.DataObject
{
    /// <summary>
    /// Per-user coverage held by UserId. FullCoverage is a global flag, kept apart from the
    /// Coverage detail.
    /// </summary>
    public class MyCoverageBytes
    {
        int _userId;
        bool _fullCoverage;
        OMN3.macOS.Map.Coverage _coverage;

        public int UserId { get => _userId; set => _userId = value; }
        public bool FullCoverage { get => _fullCoverage; set => _fullCoverage = value; }              // do they have all the maps or will they be more later a kind of global check
                                                                                            // for when they arein seeing the cartography grid
        public OMN3.macOS.Map.Coverage Coverage { get => _coverage; set => _coverage = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyCoverageBytes() : base()
        { }
    }
}
