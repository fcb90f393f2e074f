namespace OMN3.Services
{
    /// <summary>
    /// Where the maps' geographic data is kept.
    /// </summary>
    public static class Geo
    {
        public static string Directory { get; private set; }

        public static void Init(string directory)
        {
            System.IO.Directory.CreateDirectory(directory);
            Directory = directory;
        }
    }
}
