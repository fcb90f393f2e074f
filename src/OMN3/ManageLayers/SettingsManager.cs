using Xamarin.Essentials;

namespace OMN3.ManageLayers
{
    /// <summary>
    /// Texts and values the user may set, kept in the settings.
    /// </summary>
    public static class SettingsManager
    {
        /// <summary>
        /// The value set for the key, else the default.
        /// </summary>
        public static string GetValue(string key, string defaultValue)
        {
            return Preferences.Get(key, defaultValue);
        }
    }
}
