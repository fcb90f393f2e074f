using ALVATIA.Map;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using OMN2.Controls;
using TelreTra.DataObject;
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public class EditWaypointViewModel : BaseViewModel, INotifyPropertyChanged
    {
        Waypoint _waypoint;

        #region constructor
        public EditWaypointViewModel()
        {
        }
        #endregion

        #region properties
        public bool Enabled { get; }
        /// <summary>
        /// These setters write straight into the waypoint's fields, so the waypoint must be set
        /// before any of them is used.
        /// </summary>
        public string Name { set => SetValue(ref _waypoint.Name, value); }
        public string Comment { set => SetValue(ref _waypoint.Comment, value); }
        public string Desc { set => SetValue(ref _waypoint.Desc, value); }
        #endregion

        #region methods 

        /// <summary>
        /// Unsubscribes and subscribes again in one step, so the handler stays attached exactly
        /// once.
        /// </summary>
        private void GpxManagerOnGpxSelectionEventUpdate()
        {
            DataManager.GpxManager.GpxSelectionEvent -= GpxManagerOnGpxSelectionEventUpdate;
            DataManager.GpxManager.GpxSelectionEvent += GpxManagerOnGpxSelectionEventUpdate;
        }
        #endregion
    }
}
