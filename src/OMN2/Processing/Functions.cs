using ALVATIA.Grids;

namespace OMN2.Processing
{
    public static class Functions
    {
        /// <summary>
        /// The unit of long distances: miles when imperial, else kilometres.
        /// </summary>
        public static GDDistanceUnit DistanceUnit(bool aImperial)
        {
            return aImperial ? GDDistanceUnit.Miles : GDDistanceUnit.Kilometres;
        }
    }
}
