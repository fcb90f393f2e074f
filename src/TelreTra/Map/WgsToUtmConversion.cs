using System;

namespace TelreTra.Map
{
    /// <summary>
    /// A conversion from WGS84 to UTM for the span of one feature; it holds nothing to release.
    /// </summary>
    public class WgsToUtmConversion : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
