using System.Collections.Generic;
using OMN2Core.GPX.GPX11;

namespace OMN2.View
{
    /// <summary>
    /// The choices of the UTM grid reference page: what is entered, and at what precision.
    /// </summary>
    public class UTMGridRefViewModel : BaseViewModel
    {
        public List<string> GridModes { get; } = new List<string> { "Lat/Lon", "UTM" };

        public List<string> Precisions { get; } = new List<string> { "1 Metres", "10 Metres", "100 Metres", "1000 Metres", "10000 Metres", "100000 Metres" };
    }
}
