/*
 * Converts between Revit parameter values and ElementValue in a given unit type; precision is
 * optional when converting or reading.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure.Units;
using System.Globalization;

namespace Galtenix.UnitConversion
{
    public interface IRevitUnitConverter
    {
        /// <summary>
        /// Returns a bool reporting whether the new value was written.
        /// </summary>
        bool SetElementValue(Parameter parameter, ElementValue newValue);

        ElementValue ConvertValue(double value, UnitTypes convertToUnitType, int? precision = null);

        ElementValue GetElementValue(Parameter parameter, UnitTypes convertToUnitType, CultureInfo cultureInfo, int? precision);
    }
}
