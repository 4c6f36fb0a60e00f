/*
 * Chooses a culture from the Revit document's unit decimal symbol. A comma gives de-DE, and any
 * other symbol gives en-US.
 */
using System.Globalization;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.UnitConversion
{
    public static class DecimalSymbolToCultureSettingConverter
    {
        public static CultureInfo GetCultureInfoFor(Document document)
        {
            var decimalSymbol = document.GetUnits().DecimalSymbol;
            switch (decimalSymbol)
            {
                case DecimalSymbol.Comma:
                    return new CultureInfo("de-DE");
                default:
                    return new CultureInfo("en-US");
            }
        }
    }
}
