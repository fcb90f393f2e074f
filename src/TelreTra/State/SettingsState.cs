namespace TelreTra.State
{
    /// <summary>
    /// The map page's settings while the program runs: whether the map follows the GPS, and whether
    /// the screen is locked.
    /// </summary>
    public class SettingsState
    {
        public static SettingsState Instance { get; } = new SettingsState();

        public bool AutomaticMapPosition { get; set; }

        public bool LockScreen { get; set; }
    }
}
