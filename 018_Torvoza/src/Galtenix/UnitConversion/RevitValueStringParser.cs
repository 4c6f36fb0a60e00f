/*
 * Parses Revit value strings into doubles. The decimal separator comes either from a format
 * provider or from the Dot/Comma enumeration.
 */
using System;

namespace Galtenix.UnitConversion
{
    public enum DecimalSeparator
    {
        Dot, Comma
    }

    public interface IRevitValueStringParser
    {
        double Parse(string valueString, IFormatProvider formatProvider);
        double Parse(string valueString, DecimalSeparator formatProvider);
    }
}
