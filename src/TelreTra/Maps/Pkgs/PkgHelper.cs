namespace TelreTra.Maps.Pkgs
{
    public static class PkgHelper
    {
        /// <summary>
        /// Day-month-year with a four-digit year, so 5 March 2020 is "05-03-2020".
        /// </summary>
        public const string SourceDateFormat = "dd-MM-yyyy";

        /// <summary>
        /// The file a map's package is exported to.
        /// </summary>
        public static string ExportPath(string mapId) =>
            System.IO.Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "Exports", mapId + ".sqlitedb");
    }
}
