using ALVATIA.Map;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public class EditWaypointViewModel : BaseViewModel, INotifyPropertyChanged
    {
        Waypoint _waypoint;

        /// <summary>
        /// What the waypoint had when it was taken, for Cancel.
        /// </summary>
        string _name, _comment, _desc;

        #region constructor
        /// <summary>
        /// Takes the waypoint selected now, and each one selected later.
        /// </summary>
        public EditWaypointViewModel()
        {
            GpxManagerOnGpxSelectionEventUpdate();
        }
        #endregion

        #region properties
        /// <summary>
        /// Editing is possible while a waypoint is selected.
        /// </summary>
        public bool Enabled => _waypoint != null;
        /// <summary>
        /// These setters write straight into the waypoint, and its GPX then has changes to save.
        /// While no waypoint is taken, or when the text is what the waypoint has (an entry hands
        /// back what it is given, with "" for none), they write nothing.
        /// </summary>
        public string Name { get => _waypoint?.name; set => Set(Name, value, x => x.name = value); }
        public string Comment { get => _waypoint?.cmt; set => Set(Comment, value, x => x.cmt = value); }
        public string Desc { get => _waypoint?.desc; set => Set(Desc, value, x => x.desc = value); }
        #endregion

        #region methods 

        private void Set(string aOld, string aNew, System.Action<Waypoint> aSet, [CallerMemberName] string aPropertyName = null)
        {
            if (_waypoint == null || (aOld ?? "") == (aNew ?? ""))
                return;
            aSet(_waypoint);
            var gpx = _waypoint.GetGPX();
            if (gpx != null)
                gpx.IsDirty = true;
            OnPropertyChanged(aPropertyName);
        }

        /// <summary>
        /// Puts back the name, comment and description the waypoint had when it was taken.
        /// </summary>
        public void Cancel()
        {
            Name = _name;
            Comment = _comment;
            Desc = _desc;
        }

        /// <summary>
        /// Takes the selected waypoint. Unsubscribes and subscribes again in one step, so the
        /// handler stays attached exactly once.
        /// </summary>
        private void GpxManagerOnGpxSelectionEventUpdate()
        {
            GPXManager.GPXSelectionEventUpdate -= GpxManagerOnGpxSelectionEventUpdate;
            _waypoint = GPXManager.SelectedWaypoints.FirstOrDefault();
            _name = _waypoint?.name;
            _comment = _waypoint?.cmt;
            _desc = _waypoint?.desc;
            OnPropertyChanged(string.Empty);
            GPXManager.GPXSelectionEventUpdate += GpxManagerOnGpxSelectionEventUpdate;
        }
        #endregion
    }
}
