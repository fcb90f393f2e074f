/*
 * Turns a stream of comma-separated lines into places, lazily: each line whose second and third
 * fields parse as invariant-culture numbers yields one OldPlace, and every other line is skipped.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace OMN2.Services
{
    public static class CSVService
    {
        /// <summary>
        /// The places of a text of lines "name,latitude,longitude"; the name may hold no comma.
        /// </summary>
        public static IEnumerable<OldPlace> GetFindPlaces(Stream aStream)
        {
            using (var reader = new StreamReader(aStream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var fields = line.Split(',');
                    // The invariant culture needs a dot as decimal point; "Ben Nevis,56.79,-5.0"
                    // gives lat 56.79 and lon -5.0, and any fourth field is ignored.
                    if (fields.Length >= 3
                        && double.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                        && double.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                        yield return new OldPlace { Name = fields[0], Lat = lat, Lon = lon };
                }
            }
        }
    }
}
