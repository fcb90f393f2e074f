/*
 * Represents the fixed "Waypoints" node of a GPX in the tree. It keeps a waypoint collection and a
 * children collection, and each saves on a background task whenever it reports a change.
 * Statistics come from the GPX in GPXManager whose Id matches GPX_ID.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using TelreTra.Utils;
using OMN2Core.GPX;

namespace ALVATIA.Map
{
    public partial class Waypoints : TreeViewItemBase
    {
        /// <summary>
        /// Each change reported by this collection runs Save on the thread pool.
        /// </summary>
        private DirtyCollection<TreeViewItemBase> _waypoints;

        public override TreeNodeType NodeType => TreeNodeType.WaypointsTreeNode;

        public Waypoints()
            : base()
        {
            var s = new DirtyCollection<TreeViewItemBase>();
            s.OnDirty += _waypoints_OnDirty;
            _waypoints = s;
            id = NodeType.ToString();
        }

        [XmlIgnore]
        public override DirtyCollection<TreeViewItemBase> Children
        {
            get => _children;
            set
            {
                // Detaching from the old collection first stops it from still triggering
                // SaveChildren after it is replaced; a null value leaves no handler attached.
                if (_children != null)
                    _children.OnDirty -= _children_OnDirty;
                _children = value;
                if (value == null)
                    return;
                _children.OnDirty += _children_OnDirty;
            }
        }

        public Waypoints(ID aGpxId) : base()
        {
            // OID is set to -1, and GPX_ID is what CalculateStats uses to find this node's GPX.
            OID = -1;
            GPX_ID = aGpxId;
            id = NodeType.ToString();

            var s = new DirtyCollection<TreeViewItemBase>();
            s.OnDirty += _waypoints_OnDirty;
            _waypoints = s;
        }

        [XmlIgnore]
        public override string name {
            get => "Waypoints";
            // Assigned values are dropped, so the name always reads "Waypoints".
            set {
                // Intentionally ignored
            }
        }

        /// <summary>
        /// The statistics of the waypoints of this node's GPX, in file order.
        /// </summary>
        public override Task CalculateStats()
        {
            // When no GPX has a matching Id, null is passed on. The work runs synchronously, so
            // the returned task is already complete.
            SetStatsFromPoints(GPXManager.GPXS.FirstOrDefault(x => x.Id == GPX_ID)?.Waypoints);
            return Task.CompletedTask;
        }

        private async void _waypoints_OnDirty(object sender, EventArgs e)
        {
            await Task.Run(Save);
        }

        async void _children_OnDirty(object sender, EventArgs e)
        {
            await Task.Run(SaveChildren);
        }
    }
}
