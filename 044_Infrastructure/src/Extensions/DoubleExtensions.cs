using System;

namespace Infrastructure.Extensions
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// True for zero (positive or negative), false for any other value and for NaN.
        /// </summary>
        public static bool IsZero(this double value) => Math.Abs(value) < double.Epsilon;

        /// <summary>
        /// True when min &lt;= value &lt;= max (both ends included); false for NaN.
        /// </summary>
        public static bool IsInRangeInclusive(this double value, double min, double max) => value >= min && value <= max;
    }
}
