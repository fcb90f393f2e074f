using System.Collections.Generic;
using System.Linq;
using ALVATIA.Map;
using TelreTra;

namespace OMN2Core.GPX.GPX11
{
    /// <summary>
    /// Picks GPX documents out of the loaded ones (GPXManager.GPXS) or out of a given set.
    /// </summary>
    public class GPX
    {
        public static GPXSet GPXs { get; } = new GPXSet();

        public class GPXSet
        {
            /// <summary>
            /// The documents of aList, or the loaded ones when it is null, that aMatch takes.
            /// </summary>
            public GPXList GetGPXList(MapList aList, GPXMatch aMatch)
            {
                var list = new GPXList();
                list.AddRange(((IEnumerable<ALVATIA.Map.GPX>)aList ?? GPXManager.GPXS).Where(x => x != null && aMatch.Matches(x)));
                return list;
            }
        }

        public class GPXList : List<ALVATIA.Map.GPX>
        {
            /// <summary>
            /// Those shown on the map, which the pointer can highlight.
            /// </summary>
            public IEnumerable<ALVATIA.Map.GPX> VisibleGPXsForHighlight => this.Where(x => x.ShowOnMap);
        }

        public class GPXMatch
        {
            /// <summary>
            /// Documents shown on the map.
            /// </summary>
            public static readonly GPXMatch Visible = new GPXMatch(x => x.ShowOnMap);

            /// <summary>
            /// Documents shown on the map that have a track.
            /// </summary>
            public static readonly GPXMatch trkVisible = new GPXMatch(x => x.ShowOnMap && x.Tracks?.Any(t => !t.IsDeleted) == true);

            /// <summary>
            /// True while a track is selected, so that only documents with tracks are searched.
            /// </summary>
            public static bool trkSelected;

            private readonly System.Func<ALVATIA.Map.GPX, bool> _matches;

            private GPXMatch(System.Func<ALVATIA.Map.GPX, bool> aMatches)
            {
                _matches = aMatches;
            }

            public bool Matches(ALVATIA.Map.GPX aGpx) => _matches(aGpx);
        }
    }
}
