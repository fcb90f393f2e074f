namespace OMN3.ViewModels
{
    public static class AppInformation
    {
        /// <summary>
        /// The major version of the program.
        /// </summary>
        public static int Version => typeof(AppInformation).Assembly.GetName().Version.Major;
    }
}
