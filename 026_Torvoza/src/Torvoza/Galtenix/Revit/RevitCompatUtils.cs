/*
 * Thin wrappers over Revit API calls for family symbols, family names and parameter lookup, used
 * as extension methods.
 */
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit
{
    static class RevitCompatUtils
    {
        public static IEnumerable<FamilySymbol> GetFamilySymbols(Family family, Document document)
        {
            // The query is deferred, so the document is read only on enumeration; a
            // non-FamilySymbol element makes the cast throw InvalidCastException.
            return from symbol in family.GetFamilySymbolIds() select (FamilySymbol)document.GetElement(symbol);
        }

        public static string CompatGetFamilyName(this ElementType elementType)
        {
            return elementType.FamilyName;
        }

        public static IList<Parameter> CompatGetOrderedParameters(this Element element)
        {
            return element.GetOrderedParameters();
        }

        public static Parameter CompatLookupParameter(this Element element, string name)
        {
            return element.LookupParameter(name);
        }

    }
}
