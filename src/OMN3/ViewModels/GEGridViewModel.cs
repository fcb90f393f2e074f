/*
 * Shows the points of GPXManager.Waypoints in a grid, one page at a time. Items holds the points
 * loaded so far, and position counts them, so position marks the next point to load. LoadMoreItems
 * appends the next page, and Reset clears Items and loads again from zero; Reset must run before
 * the first LoadMoreItems, because Reset creates Items. The constructor subscribes to the shared
 * collection, so each change there loads more points, drops one or reloads. Each loaded point's
 * PropertyChanged is forwarded to UpdateGrid, and it is detached when the point leaves.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using ALVATIA.Map;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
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

        /// <summary>
        /// The grid follows the loaded points: a removed point leaves it, points added after the
        /// loaded ones are loaded next, any other change loads it again from the first page.
        /// </summary>
        public GEGridViewModel()
        {
            GPXManager.Waypoints.CollectionChanged += Waypoints_CollectionChanged;
        }

        private void Waypoints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Points added at or past position simply belong to the next page: with 40 points
            // loaded, an add at index 45 only loads more. An add before position, or any add while
            // Items is still null, falls through to a full Reset.
            if (e.Action == NotifyCollectionChangedAction.Add && _items != null && e.NewStartingIndex >= position)
            {
                LoadMoreItems();
                return;
            }
            // Replace, Move and Reset actions are not patched in place, so the grid is rebuilt
            // from the first page.
            if (e.Action != NotifyCollectionChangedAction.Remove)
            {
                Reset();
                return;
            }
            foreach (Waypoint waypoint in e.OldItems)
            {
                waypoint.PropertyChanged -= Waypoint_PropertyChanged;
                // Position drops only for a point that was loaded, so it keeps counting the loaded
                // points and the next page still starts at the right index.
                if (_items?.Remove(waypoint) == true)
                    Position = position - 1;
            }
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

        /// <summary>
        /// Adds the next page of the loaded points to the items.
        /// </summary>
        public void LoadMoreItems()
        {
            // The page is cut from this snapshot using position and _pageSize. With 50 points,
            // position 20 and page size 20, points 20 to 39 are added and position becomes 40.
            // While the page size is left at 0, nothing is taken.
            var points = GPXManager.Waypoints.ToList();
            TotalKeys = points.Count;
            NewItems = new ObservableCollection<Waypoint>(points.Skip(position).Take(_pageSize));
            foreach (var waypoint in newItems)
            {
                waypoint.PropertyChanged += Waypoint_PropertyChanged;
                _items.Add(waypoint);
            }
            Position = position + newItems.Count;
        }

        public ObservableCollection<Waypoint> Items
        {
            get => _items;
            set { _items = value; OnPropertyChanged(); }
        }

        public ObservableCollection<Waypoint> NewItems
        {
            get => newItems;
            set => newItems = value;
        }

        public Waypoint Selected
        {
            get => selected;
            set => selected = value;
        }

        public event UpdateGridDelegate UpdateGrid;

        public void RefreshColumns()
        {
            GPXManager.RefreshGEColumns?.Invoke();
        }

        private void RegisterWaypointPropertyChanged()
        {
            foreach (var waypoint in _items)
                waypoint.PropertyChanged += Waypoint_PropertyChanged;
        }

        private void ClearList()
        {
            foreach (var waypoint in _items)
                waypoint.IsDirty = false;
        }

        /// <summary>
        /// A changed point's row is brought up to date.
        /// </summary>
        private void Waypoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateGrid?.Invoke((Waypoint)sender);
        }

        /// <summary>
        /// Starts again from the first page.
        /// </summary>
        public void Reset()
        {
            // Detaching from the old points stops them from raising UpdateGrid after they leave
            // the grid; a null Items counts as empty.
            foreach (var waypoint in _items ?? new ObservableCollection<Waypoint>())
                waypoint.PropertyChanged -= Waypoint_PropertyChanged;
            Items = new ObservableCollection<Waypoint>();
            Position = 0;
            LoadMoreItems();
        }

        public delegate System.Threading.Tasks.Task UpdateGridDelegate(Waypoint waypoint);
    }
}
