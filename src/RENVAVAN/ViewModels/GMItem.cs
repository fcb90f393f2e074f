using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using OMN2Core.GPX;
using TelreTra.Utils;

namespace RENVAVAN.ViewModels
{
    /// <summary>
    /// An item of the GPX manager's tree: a folder or a GPX file.
    /// </summary>
    public abstract class GMItem : TreeViewItemBase
    {
        private bool _showOnMap;

        public virtual string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged();
            }
        }

        public override string name { get => Name; set => Name = value; }

        public override DirtyCollection<TreeViewItemBase> Children { get => _children; set => _children = value; }

        /// <summary>
        /// Whether the item is drawn on the map.
        /// </summary>
        public new virtual bool ShowOnMap
        {
            get => _showOnMap;
            set
            {
                _showOnMap = value;
                OnPropertyChanged();
            }
        }

        public new void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// The row the manager lists: indented by the folders it is in, a folder ending in "/",
        /// and marked when it is shown on the map.
        /// </summary>
        public override string ToString()
        {
            int depth = 0;
            for (var parent = Parent; parent is GMItem; parent = parent.Parent)
                depth++;
            return new string(' ', depth * 2) + Name + (NodeType == TreeNodeType.Folder ? "/" : "") + (ShowOnMap ? " (on map)" : "");
        }

        /// <summary>
        /// An item's statistics are those of its children.
        /// </summary>
        public override Task CalculateStats()
        {
            return Task.WhenAll((Children ?? new DirtyCollection<TreeViewItemBase>()).Select(x => x.CalculateStats()));
        }
    }
}
