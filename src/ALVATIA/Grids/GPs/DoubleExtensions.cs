/*
 * Lets value.Abs() stand for Math.Abs(value) on any double.
 */
using System;

namespace ALVATIA.Grids.GPs
{
    internal static class DoubleExtensions
    {
        public static double Abs(this double value) => Math.Abs(value);
    }
}
