using System.Drawing;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    /// <summary>
    /// Holds highlight state for the Find and GridRef tabs.
    /// </summary>
    public class FindPanelMainViewModel : BaseViewModel
    {
        public FindPanelMainViewModel()
        {

        }

        private bool isFindSelected;

        public bool IsFindSelected { set { isFindSelected = value; } }

        private bool isGridRefSelected;

        public bool IsGridRefSelected { set { isGridRefSelected = value; } }

        /// <summary>
        /// Has no change notification, so the view sees a new colour only after it re-reads the
        /// property.
        /// </summary>
        public Color FindColor => isFindSelected ? Color.Red : Color.Black;

        public Color GridRefColor => isGridRefSelected ? Color.Red : Color.Black;
    }
}
