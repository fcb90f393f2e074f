namespace OMN3.Services
{
    /// <summary>
    /// Reads the program's kept settings by name.
    /// </summary>
    public interface IJsonSettingsService
    {
        string GetSetting(string key, string defaultValue);
    }
}
