namespace TelreTra.State
{
    /// <summary>
    /// Where in the program the person last was.
    /// </summary>
    public class OMN3State
    {
        public enum StateLocation
        {
            None,
            MainMap
        }

        public StateLocation Location { get; set; }
    }
}
