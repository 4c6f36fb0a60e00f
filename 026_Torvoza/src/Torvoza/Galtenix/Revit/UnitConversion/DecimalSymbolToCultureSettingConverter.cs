/*
 * Maps a Revit document's decimal symbol to a culture: a comma gives German number formatting, any
 * other symbol gives US formatting.
 */
using System.Globalization;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.UnitConversion
{
  public static class DecimalSymbolToCultureSettingConverter
  {
    public static CultureInfo GetCultureInfoFor(this Document document)
    {
      DecimalSymbol decimalSymbol = document.GetUnits().DecimalSymbol;

      if (decimalSymbol != DecimalSymbol.Comma)
      {
        return new CultureInfo("en-US");
      }

      return new CultureInfo("de-DE");
    }
  }
}
