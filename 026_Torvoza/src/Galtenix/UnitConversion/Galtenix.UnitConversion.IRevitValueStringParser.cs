/*
 * Parses a Revit value string to a double, using either a format provider or a separator.
 */
using System;

namespace Galtenix.UnitConversion
{
    public interface IRevitValueStringParser
    {
        double Parse(string valueString, IFormatProvider formatProvider);

        double Parse(string valueString, DecimalSeparator formatProvider);
    }
}
