using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Map;
using GPX = ALVATIA.Map.GPX;
using OMN2Core.GPX;
using OMN3.Models;
using RENVAVAN.ViewModels;
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    /// <summary>
    /// Tree editor for waypoints. Node items track their own dirty state, and this view model
    /// listens to their changes.
    /// </summary>
    public class GETreeViewModel : BaseViewModel
    {
        private readonly DEViewModel _DEViewModel;

        private ObservableCollection<TreeViewItemBase> _items;

        private TreeViewItemBase _SelectedItem;

        /// <summary>
        /// The loaded GPX files open in the tree, and the tree follows them as they load and close.
        /// </summary>
        public GETreeViewModel()
        {
            foreach (var gpx in GPXManager.GPXS)
                ExpandItem(gpx);
            GPXManager.GPXS.CollectionChanged += GPXS_CollectionChanged;
            RefreshItems();
        }

        /// <summary>
        /// Renames are saved through the editor's view model.
        /// </summary>
        public GETreeViewModel(DEViewModel deViewModel) : this()
        {
            _DEViewModel = deViewModel;
        }

        /// <summary>
        /// The rows of the tree: each GPX, and under each open node its children.
        /// </summary>
        public ObservableCollection<TreeViewItemBase> Items
        {
            get => _items;
            set { _items = value; OnPropertyChanged(); }
        }

        public TreeViewItemBase SelectedItem
        {
            get => _SelectedItem;
            set => _SelectedItem = value;
        }

        /// <summary>
        /// Each Node has Waypoint_PropertyChanged attached once, however often this is called.
        /// </summary>
        public void RefreshList()
        {
            RegisterWaypointPropertyChanged();
        }

        /// <summary>
        /// Only Node items carry dirty state, so other TreeViewItemBase entries are skipped. This
        /// throws if Items was never set.
        /// </summary>
        private void ClearList()
        {
            foreach (var item in _items.Where(item => item is Node)) {
                var node = (item as Node)!;
                node.ClearDirty();
            }
        }

        private void NodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void RegisterWaypointPropertyChanged()
        {
            foreach (var item in _items) {
                if (item is not Node) continue;
                var node = (item as Node)!;
                node.PropertyChanged -= Waypoint_PropertyChanged;
                node.PropertyChanged += Waypoint_PropertyChanged;
            }
        }

        private void Waypoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void ExpandItem(TreeViewItemBase treeItem)
        {
            treeItem.Expand();
        }

        private void CollapseItem(TreeViewItemBase treeItem)
        {
            treeItem.Collapse();
        }

        /// <summary>
        /// Selects the item, in the tree and in GPXManager, and opens or closes it.
        /// </summary>
        public void Select(TreeViewItemBase aItem)
        {
            SelectedItem = aItem;
            if (aItem.IsExpanded)
                CollapseItem(aItem);
            else
                ExpandItem(aItem);
            foreach (var node in GPXManager.GPXS.SelectMany(x => Nodes(x, false)).Where(x => !(x is GPX)))
                node.IsSelected = node == aItem;
            GPXManager.SelectedGpx = GpxOf(aItem);
            RefreshItems();
        }

        /// <summary>
        /// Closes every open node.
        /// </summary>
        public void CloseAll()
        {
            foreach (var item in GPXManager.GPXS.SelectMany(x => Nodes(x, false)))
                CollapseItem(item);
            RefreshItems();
        }

        /// <summary>
        /// Opens the window with the selected item's information.
        /// </summary>
        public void ShowInfo()
        {
            App.ShowInfo();
        }

        /// <summary>
        /// Turns the selected route or track round, in the GPX and in the grid.
        /// </summary>
        public void Reverse()
        {
            var gpx = GpxOf(_SelectedItem);
            List<Waypoint> points;
            switch (_SelectedItem)
            {
                case Route route:
                    points = route.RoutePoints.ToList();
                    route.Reverse();
                    gpx.IsDirty = true;
                    break;
                case Track track:
                    points = track.trkseg.SelectMany(x => x.TrackPoints).ToList();
                    GPXManager.SelectedGpx = gpx;
                    GPXManager.Reverse();
                    break;
                default:
                    return;
            }
            points.Reverse();
            foreach (var point in points)
                GPXManager.Waypoints.Remove(point);
            GPXManager.Waypoints.AddRange(points);
            GPXManager.SelectedGpx = gpx;
        }

        /// <summary>
        /// Moves the selected route or track into another loaded GPX.
        /// </summary>
        public void Move(GPX aDestination)
        {
            switch (_SelectedItem)
            {
                case Route route:
                    GPXManager.MoveRoute(route.Id, aDestination.Id, false);
                    break;
                case Track track:
                    GpxOf(track).Tracks.Remove(track);
                    aDestination.Tracks.Add(track);
                    aDestination.InitAfterAssignment();
                    break;
            }
            RefreshItems();
        }

        /// <summary>
        /// Takes the selected route, track, segment or GPX out of the loaded documents.
        /// </summary>
        public void Delete()
        {
            switch (_SelectedItem)
            {
                case Route route:
                    GPXManager.RemoveRoute(route.Id);
                    break;
                case Track track:
                    GPXManager.RemoveTrack(track.Id);
                    break;
                case trkseg segment:
                    GPXManager.RemoveTrackSeg(segment.Id);
                    break;
                case GPX gpx:
                    GPXManager.GPXS.Remove(gpx);
                    foreach (var point in gpx.Waypoints.Concat(gpx.RoutePoints).Concat(gpx.TrackPoints))
                        GPXManager.Waypoints.Remove(point);
                    break;
            }
            RefreshItems();
        }

        /// <summary>
        /// The selected item's new name is kept in its GPX's file. The save runs after a short
        /// delay on a background task. This gives pending edits, such as a rename commit, a chance
        /// to settle first.
        /// </summary>
        public void Rename()
        {
            var gpx = GpxOf(_SelectedItem);
            if (gpx != null)
                gpx.IsDirty = true;
            Task.Run(async () => {
                try {
                    // Windows awaits the delay directly. Other platforms wrap it in a further
                    // Task.Run.
                    if (Xamarin.Forms.Device.RuntimePlatform == "Windows")
                        await Task.Delay(1);
                    else
                        await Task.Run(() => Task.Delay(1));
                } catch (Exception ex) {
                    Debug.Print(ex.Message);
                }

                // Save is marshalled back to the main thread. It is skipped when no DEViewModel is
                // present.
                Device.BeginInvokeOnMainThread(() => {
                    _DEViewModel?.Save();
                });
            });
        }

        /// <summary>
        /// The tree's items are the loaded GPX documents, each followed by its open nodes.
        /// </summary>
        public void RefreshItems()
        {
            Items = new ObservableCollection<TreeViewItemBase>(GPXManager.GPXS.SelectMany(x => Nodes(x, true)));
            RefreshList();
        }

        private void GPXS_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var gpx in e.NewItems?.OfType<GPX>() ?? Enumerable.Empty<GPX>())
                ExpandItem(gpx);
            RefreshItems();
        }

        /// <summary>
        /// The item and the nodes under it; with aOpenOnly, only those under open nodes.
        /// </summary>
        private static IEnumerable<TreeViewItemBase> Nodes(TreeViewItemBase aItem, bool aOpenOnly)
        {
            var children = (!aOpenOnly || aItem.IsExpanded) ? aItem.Children : null;
            return new[] { aItem }.Concat(children?.SelectMany(x => Nodes(x, aOpenOnly)) ?? Enumerable.Empty<TreeViewItemBase>());
        }

        /// <summary>
        /// The loaded GPX the item is in, or is.
        /// </summary>
        private static GPX GpxOf(TreeViewItemBase aItem)
        {
            return aItem as GPX ?? GPXManager.GPXS.FirstOrDefault(x => x.Id == aItem?.GPX_ID);
        }
    }
}
