/*
 * Base for settings groups: each property reads and writes one Preferences string, keyed by the
 * group prefix plus the calling member's name, holding the value as JSON.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using SkiaSharp;
using Xamarin.Essentials;

namespace OMN3.Models
{
    /// <summary>
    /// A group of settings kept in Preferences, each under the group's prefix and its own name.
    /// </summary>
    public abstract class PreferenceStore
    {
        private readonly string _prefix;

        protected PreferenceStore(string aPrefix)
        {
            _prefix = aPrefix;
        }

        /// <summary>
        /// A missing key gives aDefault, and the stored JSON is deserialized again on every read.
        /// </summary>
        protected T Get<T>(T aDefault, [CallerMemberName] string aName = null)
        {
            string json = Preferences.Get(_prefix + aName, (string)null);
            return json == null ? aDefault : JsonConvert.DeserializeObject<T>(json);
        }

        protected void Set<T>(T aValue, [CallerMemberName] string aName = null)
        {
            Preferences.Set(_prefix + aName, JsonConvert.SerializeObject(aValue));
        }

        protected SKColor GetColor(SKColor aDefault, [CallerMemberName] string aName = null)
        {
            // Colours are kept as one packed ARGB uint, so (255, 255, 0, 102) is stored as
            // 1728052992.
            return new SKColor(Get((uint)aDefault, aName));
        }

        protected void SetColor(SKColor aValue, [CallerMemberName] string aName = null)
        {
            Set((uint)aValue, aName);
        }
    }
}
