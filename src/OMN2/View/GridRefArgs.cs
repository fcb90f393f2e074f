namespace OMN2.View
{
    /// <summary>
    /// What the grid reference pop-up is shown for: the display's orientation.
    /// </summary>
    public class GridRefArgs
    {
        public string state { get; set; }
    }
}
