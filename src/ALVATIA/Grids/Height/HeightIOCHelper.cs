using System;
using ALVATIA.Grids.GPs;

namespace ALVATIA.Grids.Height
{
    /// <summary>
    /// Height lookups are supplied from outside by setting these delegates; when they are null, the
    /// helpers return the unknown height value.
    /// </summary>
    public static class HeightIOCHelper
    {
        /// <summary>
        /// Item1 is taken as the maximum height and Item2 as the minimum.
        /// </summary>
        public static Func<GP, GP, Tuple<double, double>> iocHandlerMaxMinHeight;
        /// <summary>
        /// Item1 is taken as the total ascent and Item2 as the total descent.
        /// </summary>
        public static Func<GP, GP, Tuple<double, double>> iocHandlerAscendDescend;
        public static Func<GP, GP, double> iocHandlerSampledDistance3D;

        /// <summary>
        /// Helper method to access the Interface Object Class (IOC) in the Dependancy Injection pattern
        /// </summary>
        /// <param name="iGP"></param>
        /// <param name="MaxHeight"></param>
        /// <param name="MinHeight"></param>
        internal static void MaxMinHeightIOC(this GP gp, GP iGP, out double MaxHeight, out double MinHeight)
        {
            if (iocHandlerMaxMinHeight != null)
            {
                var result = iocHandlerMaxMinHeight(gp, iGP);

                MaxHeight = result.Item1;
                MinHeight = result.Item2;
            }
            else
            {
                MaxHeight = HeightConsts.UnknownHeightValue;
                MinHeight = HeightConsts.UnknownHeightValue;
            }
        }

        /// <summary>
        /// Helper method to access the Interface Object Class (IOC) in the Dependancy Injection pattern
        /// </summary>
        /// <param name="iGP"></param>
        /// <param name="totalAscend"></param>
        /// <param name="totalDescend"></param>
        internal static void AscendDescendIOC(this GP gp, GP iGP, out double totalAscend, out double totalDescend)
        {
            if (iocHandlerAscendDescend != null)
            {
                var result = iocHandlerAscendDescend(gp, iGP);

                totalAscend = result.Item1;
                totalDescend = result.Item2;
            }
            else
            {
                totalAscend = HeightConsts.UnknownHeightValue;
                totalDescend = HeightConsts.UnknownHeightValue;
            }
        }
    }
}
