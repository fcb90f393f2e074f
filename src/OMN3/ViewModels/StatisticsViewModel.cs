using System.Threading.Tasks;
using ALVATIA.Map;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    /// <summary>
    /// Statistics shown in the windows: those of the selected GPX (distance, heights, ascent,
    /// descent, times), which the GPX itself works out, and those of a map's grid cell.
    /// </summary>
    public class StatisticsViewModel : BaseViewModel
    {
        /// <summary>
        /// The GPX whose statistics are shown; null when none is selected.
        /// </summary>
        public Statistics Selected { get; private set; }

        public string MapName { get; private set; }
        public string Cell { get; private set; }
        public string SubCell { get; private set; }
        public string Detail { get; private set; }
        public double Value { get; private set; }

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

        public Task ExecuteSyncAsync(string aMapName, string aCell, string aSubCell, string aDetail, double aValue)
        {
            MapName = aMapName;
            Cell = aCell;
            SubCell = aSubCell;
            Detail = aDetail;
            Value = aValue;
            OnPropertyChanged(string.Empty);
            return Task.CompletedTask;
        }
    }
}
