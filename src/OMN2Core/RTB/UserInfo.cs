namespace OMN2Core.RTB
{
    /// <summary>
    /// The notes store the user chose, and whether the note shown is saved.
    /// </summary>
    public static class UserInfo
    {
        /// <summary>
        /// The name of the chosen store; null until one is chosen.
        /// </summary>
        public static string FileName { get; set; }

        public static string CurrentFilePath { get; set; }

        public static bool TextSaved { get; set; }
    }
}
