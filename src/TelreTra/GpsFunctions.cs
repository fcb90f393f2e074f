namespace TelreTra
{
    public static class GpsFunctions
    {
        /// <summary>
        /// The speed of the last GPS fix, in metres a second.
        /// </summary>
        public static double CurrentSpeed { get; set; }
    }
}
