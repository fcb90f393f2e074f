using System.Collections.ObjectModel;
using System.ComponentModel;
using OMN2.Data.Helpers;
using ALVATIA.Map;
using OMN3.Helpers;
using OMN2Core.Data.Loader;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    /// <summary>
    /// Paged grid editor for waypoints. Position and PageSize describe the page window, and
    /// TotalKeys is the overall key count.
    /// </summary>
    public class GEGridViewModel : BaseViewModel
    {
        public readonly string[] _allKeys;

        public readonly string[] _allMappings;
        private ObservableCollection<Waypoint> _items;
        private Waypoint selected;

        private int totalKeys;
        private int position;
        private int _pageSize;
        private ObservableCollection<Waypoint> newItems;

        public GEGridViewModel()
        {
        }

        public int TotalKeys
        {
            set => totalKeys = value;
        }

        public int Position
        {
            set => position = value;
        }

        public int PageSize
        {
            set => _pageSize = value;
        }

        public void LoadMoreItems()
        {
        }

        public ObservableCollection<Waypoint> Items
        {
            set => _items = value;
        }

        public ObservableCollection<Waypoint> NewItems
        {
            set => newItems = value;
        }

        public Waypoint Selected
        {
            set => selected = value;
        }

        /// <summary>
        /// Subscribers return a Task, so a handler can run async work for the given waypoint.
        /// </summary>
        public event UpdateGridDelegate UpdateGrid;

        public void RefreshColumns()
        {
        }

        private void RegisterWaypointPropertyChanged()
        {
        }

        /// <summary>
        /// This resets the dirty flag on every loaded waypoint. It throws if Items was never set.
        /// </summary>
        private void ClearList()
        {
            foreach (var waypoint in _items)
                waypoint.ClearDirty();
        }

        private void Waypoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public void Reset()
        {
        }

        public delegate System.Threading.Tasks.Task UpdateGridDelegate(Waypoint waypoint);
    }
}
