using System.Collections.Generic;
using System.Linq;

namespace OMN3.Map.Pkg
{
    /// <summary>
    /// The maps of the annotations map type, whose packages are kept apart from the list of maps,
    /// and the maps available beside them.
    /// </summary>
    public class PkgManager
    {
        public const int MapTypeIDAnotaciones = 65;

        private static readonly PkgManager Instance = new PkgManager();

        public static PkgManager GetInstance() => Instance;

        public List<TelreTra.Map.Map> Map { get; set; } = new List<TelreTra.Map.Map>();

        public List<TelreTra.Map.Map> AvailableMaps { get; private set; } = new List<TelreTra.Map.Map>();

        public void MakeAvailableMapList() =>
            AvailableMaps = TelreTra.Maps.MyMaps.Maps.maps.Except(Map).ToList();
    }
}
