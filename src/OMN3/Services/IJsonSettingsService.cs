namespace OMN3.Services
{
    /// <summary>
    /// Reads and keeps the program's settings by name.
    /// </summary>
    public interface IJsonSettingsService
    {
        string GetSetting(string key, string defaultValue);

        void SetSetting(string key, string value);
    }
}
