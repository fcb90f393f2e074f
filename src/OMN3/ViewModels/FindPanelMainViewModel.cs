/*
 * Holds which of the find panel's two tabs is selected and derives each tab's button colour; each
 * flag's setter also raises the change for its colour so bound buttons repaint.
 */
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public class FindPanelMainViewModel : BaseViewModel
    {
        public FindPanelMainViewModel()
        {

        }

        private bool isFindSelected;

        public bool IsFindSelected { get => isFindSelected; set { isFindSelected = value; OnPropertyChanged(); OnPropertyChanged(nameof(FindColor)); } }

        private bool isGridRefSelected;

        public bool IsGridRefSelected { get => isGridRefSelected; set { isGridRefSelected = value; OnPropertyChanged(); OnPropertyChanged(nameof(GridRefColor)); } }

        /// <summary>
        /// The colour of a tab's button: red while it is selected.
        /// </summary>
        public Color FindColor => isFindSelected ? Color.Red : Color.Black;

        /// <summary>
        /// Nothing here clears one flag when the other is set, so both colours can be red at once.
        /// </summary>
        public Color GridRefColor => isGridRefSelected ? Color.Red : Color.Black;
    }
}
