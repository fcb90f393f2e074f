namespace ALVATIA.Util
{
    public static class GIFinder
    {
        /// <summary>
        /// The kind of map game the app is set to.
        /// </summary>
        public enum GameType
        {
            None,
            RTW
        }
    }
}
