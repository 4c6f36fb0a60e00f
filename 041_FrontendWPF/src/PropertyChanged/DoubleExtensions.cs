using System;

namespace Frontend.WPF.PropertyChanged
{
    /// <summary>
    /// Comparison of layout sizes as WPF makes it: values closer than the rounding error of a
    /// double (relative to their size) count as equal, so a setter doesn't report a change that
    /// is only rounding.
    /// </summary>
    public static class DoubleExtensions
    {
        public static bool WpfEqual(this double value, double other)
        {
            if (value == other)
            {
                return true;
            }

            double epsilon = (Math.Abs(value) + Math.Abs(other) + 10.0) * 2.2204460492503131e-016;
            double delta = value - other;
            return -epsilon < delta && epsilon > delta;
        }
    }
}
