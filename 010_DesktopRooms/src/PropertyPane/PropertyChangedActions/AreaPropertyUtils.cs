/*
 * Converts between a gross-net factor and its percentage form, and rounds a decimal to a
 * property's precision in the CLR type its current value already holds, so the area actions can
 * write computed numbers back into properties.
 */
using Frontend.WPF.Property;
using System;

namespace Desktop.Rooms.PropertyPane.PropertyChangedActions
{
    internal static class AreaPropertyUtils
    {
        public static decimal ComputeGrossNetFactor(decimal grossNetFactorAsPercent)
        {
            // Example: 20 gives 1.2, and 0 gives 1.
            return grossNetFactorAsPercent == 0
                ? 1
                : (grossNetFactorAsPercent / 100) + 1;
        }

        public static decimal ComputeGrossNetFactorAsPercent(decimal grossNetFactor)
        {
            // Example: 1.25 gives 25, while 0 (treated as unset) and 1 both give 0.
            return (grossNetFactor == 0 || grossNetFactor == 1)
                ? 0
                : (grossNetFactor - 1) * 100;
        }

        public static object RoundValue(IProperty property, decimal value)
        {
            // Math.Round on a decimal rounds midpoints to even, so 2.345 at precision 2 gives
            // 2.34.
            var roundValue = Math.Round(value, property.Definition.Precision);
            var valueType = property.Value != null ? property.Value.GetType() : typeof(decimal);

            switch (valueType.Name)
            {
                case nameof(Int32):
                    return Convert.ToInt32(roundValue);

                case nameof(Double):
                    return Convert.ToDouble(roundValue);

                default:
                    return roundValue;
            }
        }
    }
}
