using System;
using System.Collections.ObjectModel;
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

        public GETreeViewModel()
        {
        }

        /// <summary>
        /// Renames are saved through the editor's view model.
        /// </summary>
        public GETreeViewModel(DEViewModel deViewModel)
        {
            _DEViewModel = deViewModel;
        }

        public ObservableCollection<TreeViewItemBase> Items
        {
            get => _items;
            set => _items = value;
        }

        public TreeViewItemBase SelectedItem
        {
            get => _SelectedItem;
            set => _SelectedItem = value;
        }

        /// <summary>
        /// This subscribes again on every call. Calling it twice on the same items attaches
        /// Waypoint_PropertyChanged twice to each Node.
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

        public void ShowInfo()
        {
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
                    break;
            }
            RefreshItems();
        }

        /// <summary>
        /// The save runs after a short delay on a background task. This gives pending edits, such
        /// as a rename commit, a chance to settle first.
        /// </summary>
        public void Rename()
        {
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
        /// The tree's items are the loaded GPX documents.
        /// </summary>
        private void RefreshItems()
        {
            Items = new ObservableCollection<TreeViewItemBase>(GPXManager.GPXS);
            RefreshList();
        }
    }
}
