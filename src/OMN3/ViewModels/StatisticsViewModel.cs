using ALVATIA.Map;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    /// <summary>
    /// The statistics of the selected GPX (distance, heights, ascent, descent, times), which the
    /// GPX itself works out and shows.
    /// </summary>
    public class StatisticsViewModel : BaseViewModel
    {
        /// <summary>
        /// The GPX whose statistics are shown; null when none is selected.
        /// </summary>
        public Statistics Selected { get; private set; }

        /// <summary>
        /// Takes the selected GPX and works its statistics out.
        /// </summary>
        public async void Update()
        {
            Selected = GPXManager.SelectedGpx;
            OnPropertyChanged(nameof(Selected));
            if (Selected != null)
                await Selected.CalculateStats();
        }

        public void Reset()
        {
            Selected?.StatsReset();
            OnPropertyChanged(nameof(Selected));
        }
    }
}
