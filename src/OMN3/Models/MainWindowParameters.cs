namespace OMN3.Models
{
    /// <summary>
    /// The parameters of the main window kept with the settings.
    /// </summary>
    public class MainWindowParameters
    {
    }
}
