/*
 * Number paired with a unit, used for report column widths.
 */
using System;
using System.Globalization;

namespace Domain
{
    public class UnitValue
    {
        public UnitValue(double value, UnitType unit)
        {
            Value = value;
            Unit = unit;
        }

        public double Value { get; set; }

        public UnitType Unit { get; set; }

        public UnitValue Clone()
        {
            // The copy has its own Value but shares the same UnitType instance.
            return new UnitValue(Value, Unit);
        }

        public string ToXslString()
        {
            // Invariant culture keeps '.' as the decimal separator, so 12.5 millimetres gives
            // "12.5mm" under any locale.
            return Convert.ToString(Value, CultureInfo.InvariantCulture) + Unit.Abbreviation;
        }
    }
}
