using Xamarin.Essentials;

namespace OMN3.Services
{
    /// <summary>
    /// The settings kept in Preferences, which keeps them in a JSON file in the app's data folder.
    /// </summary>
    public class JsonSettingsService : IJsonSettingsService
    {
        public string GetSetting(string key, string defaultValue)
        {
            return Preferences.Get(key, defaultValue);
        }

        public void SetSetting(string key, string value)
        {
            Preferences.Set(key, value);
        }
    }
}
