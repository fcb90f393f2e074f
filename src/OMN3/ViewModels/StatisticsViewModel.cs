using System.Threading.Tasks;
using OMN2Core.GPX.GPX11;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The statistics shown for a map's grid cell: the map, the cell's references and its value.
    /// </summary>
    public class StatisticsViewModel : BaseViewModel
    {
        public string MapName { get; private set; }
        public string Cell { get; private set; }
        public string SubCell { get; private set; }
        public string Detail { get; private set; }
        public double Value { get; private set; }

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
