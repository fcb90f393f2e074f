namespace TelreTra.OGrids
{
    public static class OGridService
    {
        /// <summary>
        /// The country whose national grid positions are given in, and the level of detail of
        /// map points.
        /// </summary>
        public class GInfo
        {
            public GInfo(string aCountry, int aMaxLevelOfDetail)
            {
                Country = aCountry;
                MaxLevelOfDetail = aMaxLevelOfDetail;
            }

            public string Country { get; }

            public int MaxLevelOfDetail { get; }
        }
    }
}
