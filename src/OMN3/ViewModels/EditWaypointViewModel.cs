using ALVATIA.Map;
using System.ComponentModel;
using System.Linq;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public class EditWaypointViewModel : BaseViewModel, INotifyPropertyChanged
    {
        Waypoint _waypoint;

        #region constructor
        public EditWaypointViewModel()
        {
            GPXManager.GPXSelectionEventUpdate += GpxManagerOnGpxSelectionEventUpdate;
        }
        #endregion

        #region properties
        /// <summary>
        /// Editing is possible while a waypoint is selected.
        /// </summary>
        public bool Enabled => _waypoint != null;
        /// <summary>
        /// These setters write straight into the waypoint, so the waypoint must be set before any
        /// of them is used.
        /// </summary>
        public string Name { get => _waypoint?.name; set { _waypoint.name = value; OnPropertyChanged(); } }
        public string Comment { get => _waypoint?.cmt; set { _waypoint.cmt = value; OnPropertyChanged(); } }
        public string Desc { get => _waypoint?.desc; set { _waypoint.desc = value; OnPropertyChanged(); } }
        #endregion

        #region methods 

        /// <summary>
        /// Takes the selected waypoint. Unsubscribes and subscribes again in one step, so the
        /// handler stays attached exactly once.
        /// </summary>
        private void GpxManagerOnGpxSelectionEventUpdate()
        {
            GPXManager.GPXSelectionEventUpdate -= GpxManagerOnGpxSelectionEventUpdate;
            _waypoint = GPXManager.SelectedWaypoints.FirstOrDefault();
            OnPropertyChanged(string.Empty);
            GPXManager.GPXSelectionEventUpdate += GpxManagerOnGpxSelectionEventUpdate;
        }
        #endregion
    }
}
