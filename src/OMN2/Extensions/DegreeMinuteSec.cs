namespace OMN2.Extensions
{
    /// <summary>
    /// An angle in whole degrees, whole minutes and seconds, with its sign.
    /// </summary>
    public struct DegreeMinuteSec
    {
        public bool Negative;
        public int Degrees;
        public int Minutes;
        public double Seconds;
    }
}
