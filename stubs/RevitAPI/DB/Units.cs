// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): unit
// conversion between the host's internal units (feet, square and cubic feet, radians, seconds,
// kilograms, kelvin) and display units, and value strings in a given display unit. Display units
// without a plain conversion here are refused, as the host refuses units it cannot convert.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB {
    public class FormatOptions {
        public FormatOptions(DisplayUnitType displayUnits, double accuracy) {
            DisplayUnits = displayUnits;
            Accuracy = accuracy;
        }

        public DisplayUnitType DisplayUnits { get; set; }
        public double Accuracy { get; set; }
    }

    public static class UnitUtils {
        // Display units per internal unit.
        private static readonly Dictionary<DisplayUnitType, double> factors = new Dictionary<DisplayUnitType, double> {
            { DisplayUnitType.DUT_DECIMAL_FEET, 1 },
            { DisplayUnitType.DUT_DECIMAL_INCHES, 12 },
            { DisplayUnitType.DUT_METERS, 0.3048 },
            { DisplayUnitType.DUT_DECIMETERS, 3.048 },
            { DisplayUnitType.DUT_CENTIMETERS, 30.48 },
            { DisplayUnitType.DUT_MILLIMETERS, 304.8 },
            { DisplayUnitType.DUT_SQUARE_FEET, 1 },
            { DisplayUnitType.DUT_SQUARE_INCHES, 144 },
            { DisplayUnitType.DUT_SQUARE_METERS, 0.09290304 },
            { DisplayUnitType.DUT_SQUARE_CENTIMETERS, 929.0304 },
            { DisplayUnitType.DUT_SQUARE_MILLIMETERS, 92903.04 },
            { DisplayUnitType.DUT_ACRES, 1 / 43560.0 },
            { DisplayUnitType.DUT_HECTARES, 0.09290304 / 10000 },
            { DisplayUnitType.DUT_CUBIC_FEET, 1 },
            { DisplayUnitType.DUT_CUBIC_INCHES, 1728 },
            { DisplayUnitType.DUT_CUBIC_YARDS, 1 / 27.0 },
            { DisplayUnitType.DUT_CUBIC_METERS, 0.028316846592 },
            { DisplayUnitType.DUT_CUBIC_CENTIMETERS, 28316.846592 },
            { DisplayUnitType.DUT_CUBIC_MILLIMETERS, 28316846.592 },
            { DisplayUnitType.DUT_LITERS, 28.316846592 },
            { DisplayUnitType.DUT_GALLONS_US, 28.316846592 / 3.785411784 },
            { DisplayUnitType.DUT_RADIANS, 1 },
            { DisplayUnitType.DUT_DECIMAL_DEGREES, 180 / Math.PI },
            { DisplayUnitType.DUT_GRADS, 200 / Math.PI },
            { DisplayUnitType.DUT_SECONDS, 1 },
            { DisplayUnitType.DUT_MILLISECONDS, 1000 },
            { DisplayUnitType.DUT_MINUTES, 1 / 60.0 },
            { DisplayUnitType.DUT_HOURS, 1 / 3600.0 },
            { DisplayUnitType.DUT_HERTZ, 1 },
            { DisplayUnitType.DUT_FEET_PER_SECOND, 1 },
            { DisplayUnitType.DUT_METERS_PER_SECOND, 0.3048 },
            { DisplayUnitType.DUT_KILOMETERS_PER_HOUR, 0.3048 * 3.6 },
            { DisplayUnitType.DUT_MILES_PER_HOUR, 3600 / 5280.0 },
            { DisplayUnitType.DUT_KILOGRAMS_MASS, 1 },
            { DisplayUnitType.DUT_TONNES_MASS, 0.001 },
            { DisplayUnitType.DUT_POUNDS_MASS, 1 / 0.45359237 },
            { DisplayUnitType.DUT_USTONNES_MASS, 1 / 907.18474 },
            { DisplayUnitType.DUT_KELVIN, 1 },
        };

        private static void Check(DisplayUnitType unit) {
            if (!factors.ContainsKey(unit) && unit != DisplayUnitType.DUT_CELSIUS && unit != DisplayUnitType.DUT_FAHRENHEIT)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The display unit " + unit + " can't be converted.");
        }

        public static double ConvertFromInternalUnits(double value, DisplayUnitType unit) {
            Check(unit);
            if (unit == DisplayUnitType.DUT_CELSIUS) return value - 273.15;
            if (unit == DisplayUnitType.DUT_FAHRENHEIT) return value * 9 / 5 - 459.67;
            return value * factors[unit];
        }

        public static double ConvertToInternalUnits(double value, DisplayUnitType unit) {
            Check(unit);
            if (unit == DisplayUnitType.DUT_CELSIUS) return value + 273.15;
            if (unit == DisplayUnitType.DUT_FAHRENHEIT) return (value + 459.67) * 5 / 9;
            return value / factors[unit];
        }

        /// <summary>
        /// Unlike Revit, which throws when the two units don't measure the same kind of quantity,
        /// this passes through internal units unchecked: Convert(1, DUT_METERS, DUT_SQUARE_FEET)
        /// gives 1 / 0.3048 ≈ 3.2808.
        /// </summary>
        public static double Convert(double value, DisplayUnitType from, DisplayUnitType to) {
            return ConvertFromInternalUnits(ConvertToInternalUnits(value, from), to);
        }
    }

    public partial class Definition {
        /// <summary>The project's display unit for values of this definition.</summary>
        internal DisplayUnitType DisplayUnitType {
            get {
                // The unit is fixed per parameter type and never reads the document's Units, so a
                // length is shown in millimetres even in an imperial project; Revit takes it from
                // the project's unit settings.
                switch (ParameterType) {
                    case ParameterType.Length: return DisplayUnitType.DUT_MILLIMETERS;
                    case ParameterType.Area: return DisplayUnitType.DUT_SQUARE_METERS;
                    case ParameterType.Volume: return DisplayUnitType.DUT_CUBIC_METERS;
                    case ParameterType.Angle: return DisplayUnitType.DUT_DECIMAL_DEGREES;
                    case ParameterType.HVACTemperature: return DisplayUnitType.DUT_CELSIUS;
                    case ParameterType.Mass: return DisplayUnitType.DUT_KILOGRAMS_MASS;
                    default: return DisplayUnitType.DUT_GENERAL;
                }
            }
        }
    }

    public partial class Parameter {
        public DisplayUnitType DisplayUnitType {
            get {
                if (StorageType != StorageType.Double)
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("Only numbers with units have a display unit.");
                return Definition.DisplayUnitType;
            }
        }

        /// <summary>The value in the given display unit, rounded to the accuracy, with the
        /// document's decimal symbol and no unit symbol.</summary>
        public string AsValueString(FormatOptions options) {
            if (StorageType != StorageType.Double)
                return AsValueString();
            double v = options.DisplayUnits == DisplayUnitType.DUT_GENERAL ? AsDouble() : UnitUtils.ConvertFromInternalUnits(AsDouble(), options.DisplayUnits);
            if (options.Accuracy > 0)
                v = Math.Round(v / options.Accuracy) * options.Accuracy;
            int decimals = options.Accuracy > 0 ? Math.Max(0, (int)Math.Ceiling(-Math.Log10(options.Accuracy))) : 0;
            string s = v.ToString("F" + decimals, CultureInfo.InvariantCulture);
            if (Element.Document != null && Element.Document.GetUnits().DecimalSymbol == DecimalSymbol.Comma)
                s = s.Replace('.', ',');
            return s;
        }
    }
}
