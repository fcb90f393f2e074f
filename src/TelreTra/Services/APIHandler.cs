using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using OMN3.Const;
using Xamarin.Essentials;

namespace TelreTra.Services
{
    /// <summary>
    /// The elevation web API at the URL the ElevationApiUrl setting holds: GET {url}?lat=..&amp;lon=..
    /// answers the height of the ground there in metres, as plain text.
    /// </summary>
    public class APIHandler
    {
        private static readonly HttpClient _client = new HttpClient();

        /// <summary>
        /// The elevation at a position; null when there is no elevation service or no answer.
        /// </summary>
        public async Task<double?> CalculateAltitude(double latitude, double longitude)
        {
            string url = Preferences.Get(Settings.ElevationApiUrl, "");
            if (url == "")
                return null;
            try
            {
                string answer = await _client.GetStringAsync(string.Format(CultureInfo.InvariantCulture, "{0}?lat={1}&lon={2}", url, latitude, longitude));
                return double.TryParse(answer, NumberStyles.Float, CultureInfo.InvariantCulture, out double elevation) ? elevation : (double?)null;
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }
    }
}
