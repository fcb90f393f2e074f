namespace omn3Functions.Shared.Suppot.Interfaces
{
    /// <summary>
    /// The app's settings, as the services are handed them.
    /// </summary>
    public interface IAppSettings
    {
    }
}
