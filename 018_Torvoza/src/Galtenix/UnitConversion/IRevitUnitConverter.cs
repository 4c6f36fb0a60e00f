/*
 * Moves values between Revit parameters and ElementValue. It reads a parameter into a unit type
 * and culture, converts a raw double, and writes a value back, returning a bool success flag.
 */
using System.Globalization;
using Autodesk.Revit.DB;
using Infrastructure.Units;
using Integration.Concepts;

namespace Galtenix.UnitConversion
{
    public interface IRevitUnitConverter
    {
        bool SetElementValue(Parameter parameter, ElementValue newValue);
        ElementValue ConvertValue(double value, UnitTypes convertToUnitType);
        ElementValue GetElementValue(Parameter parameter, UnitTypes convertToUnitType, CultureInfo cultureInfo);
    }
}
