/*
 * Moves numeric values between Revit parameters and ElementValue objects, converting between
 * Revit's internal units and the display unit that the map returns for the requested unit kind.
 * Each public method first resolves that display unit, which throws for an unmapped kind. It then
 * asks ShouldConvertValue whether a conversion applies: UNDEFINED and GENERAL units skip
 * conversion and pass the raw double through. Reading goes through the parameter's formatted value
 * string and the caller's culture. Writing goes from the ElementValue's string form through
 * IRevitValueStringParser with the current culture, then into internal units before Parameter.Set.
 */
using System;
using System.Globalization;
using Autodesk.Revit.DB;
using Infrastructure.Extensions;
using Infrastructure.Units;
using Frontend.Infrastructure;
using Integration.Concepts;
using GaltenixUnitType = Infrastructure.Units.UnitTypes;
using RevitUnitType = Autodesk.Revit.DB.DisplayUnitType;

namespace Galtenix.UnitConversion
{
    public class RevitUnitConverter : IRevitUnitConverter
    {
        private readonly IGaltenixUnitTypesToRevitDisplayUnitTypeMap galtenixUnitTypesToRevitDisplayUnitType;
        private readonly IRevitValueStringParser revitValueStringParser;

        public RevitUnitConverter(IGaltenixUnitTypesToRevitDisplayUnitTypeMap galtenixUnitTypesToRevitDisplayUnitType,
                                  IRevitValueStringParser revitValueStringParser)
        {
            this.galtenixUnitTypesToRevitDisplayUnitType = galtenixUnitTypesToRevitDisplayUnitType;
            this.revitValueStringParser = revitValueStringParser;
        }

        /// <summary>
        /// Converts an internal-unit double into the requested unit. For example, 1.0 internal
        /// length in Millimeters gives 304.8, and with precision 0 that becomes 305. When no
        /// conversion applies, the value is returned unrounded and without a unit kind.
        /// </summary>
        public ElementValue ConvertValue(double value, GaltenixUnitType convertToUnitType, int? precision = null)
        {
            var revitUnitType = ConvertToDisplayUnitType(convertToUnitType);
            if (!ShouldConvertValue(revitUnitType))
            {
                return new ElementValue(value);
            }

            var unitValueInTypedUnits = UnitUtils.ConvertFromInternalUnits(value, revitUnitType);
            if (precision.HasValue)
            {
                // Convert.ToDecimal throws OverflowException for NaN, infinity or values outside
                // decimal's range. Decimal.Round uses banker's rounding, and it throws for a
                // precision outside 0 to 28.
                decimal roundedResult = Convert.ToDecimal(unitValueInTypedUnits);
                roundedResult = Decimal.Round(roundedResult, precision.Value);
                return new ElementValue(roundedResult, convertToUnitType);
            }

            return new ElementValue(unitValueInTypedUnits, convertToUnitType);
        }


        public ElementValue GetElementValue(Parameter parameter,
                                            GaltenixUnitType convertToUnitType,
                                            CultureInfo cultureInfo,
                                            int? precision)
        {
            ThrowIfMissingParameter(parameter);

            var revitUnitType = ConvertToDisplayUnitType(convertToUnitType);

            double value;
            // Both the parameter's own display unit and the target must be convertible. If either
            // is UNDEFINED or GENERAL, the raw internal double from AsDouble is used instead.
            if (ShouldConvertValue(parameter.DisplayUnitType) && ShouldConvertValue(revitUnitType))
            {
                // Asks Revit to format the value in the target unit with an accuracy of 0.00001.
                // The string is then parsed with NumberStyles.Number, which allows only white
                // space, a sign, and group and decimal separators, so any other text in the string
                // makes the parse fail.
                string stringValue = parameter.AsValueString(new FormatOptions(revitUnitType, 1e-05));
                if (
                    !double.TryParse(stringValue, NumberStyles.Number,
                                     cultureInfo.NumberFormat, out value))
                {
                    throw
                        new GaltenixException(
                            "Unable to understand (and therefore sync) the value {0}. The parameter is {1}, and we tried to convert the value from {2} to {3}. You could try to change your project units under Manage -> Project Units and try again."
                                .FormatWith(stringValue, parameter.Definition.Name, parameter.DisplayUnitType,
                                            revitUnitType));
                }
            }
            else
            {
                value = parameter.AsDouble();
            }

            // Both branches meet here, so the decimal overflow and rounding rules described for
            // ConvertValue apply to the parsed value and to the raw one alike.
            decimal result = Convert.ToDecimal(value);
            if (precision.HasValue)
            {
                result = Decimal.Round(result, precision.Value);
            }

            return new ElementValue(result, convertToUnitType);
        }

        /// <summary>
        /// Returns whatever Parameter.Set reports. For example, 12.5 with unit kind Millimeters is
        /// stored as about 0.041 internal feet.
        /// </summary>
        public bool SetElementValue(Parameter parameter, ElementValue newValue)
        {
            ThrowIfMissingParameter(parameter);
            ThrowIfMissingElementValue(newValue);


            RevitUnitType revitUnitType = ConvertToDisplayUnitType(newValue.UnitType);

            // A null Value becomes "0", which parses to 0. A number's ToString uses the current
            // culture, and so does the parser, so the decimal separators match.
            string newValueAsString = UnboxNewValueAsString(newValue);
            double newValueAsDouble = revitValueStringParser.Parse(newValueAsString, CultureInfo.CurrentCulture);

            if (ShouldConvertValue(parameter.DisplayUnitType) && ShouldConvertValue(revitUnitType))
            {
                double convertedValue = UnitUtils.ConvertToInternalUnits(newValueAsDouble, revitUnitType);
                return parameter.Set(convertedValue);
            }
            return parameter.Set(newValueAsDouble);
        }

        private static bool ShouldConvertValue(DisplayUnitType typeToConvertTo)
        {
            // These two units carry no convertible unit, so callers keep the raw value. Every
            // other display unit is converted.
            if (typeToConvertTo == RevitUnitType.DUT_UNDEFINED || typeToConvertTo == RevitUnitType.DUT_GENERAL)
            {
                return false;
            }
            return true;
        }

        private RevitUnitType ConvertToDisplayUnitType(GaltenixUnitType unitType)
        {
            return galtenixUnitTypesToRevitDisplayUnitType.ConvertGaltenixUnitTypeToRevitDisplayUnitType(unitType);
        }

        private static string UnboxNewValueAsString(ElementValue elementValue)
        {
            // ToString is the only contract used here. The parser later strips everything except
            // digits, '.', ',' and '-' from this string.
            return elementValue.Value == null ? "0" : elementValue.Value.ToString();
        }

        private void ThrowIfMissingElementValue(ElementValue elementValue)
        {
            if (elementValue == null)
            {
                throw new ArgumentNullException("elementValue");
            }
        }

        private void ThrowIfMissingParameter(Parameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
        }
    }
}
