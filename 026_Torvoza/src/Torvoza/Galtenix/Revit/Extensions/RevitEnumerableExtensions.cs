/*
 * Maps lists of element types or instances to their category names. The result is lazy and keeps
 * the list order and any duplicate names.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Extensions
{
    internal static class RevitEnumerableExtensions
    {
        internal static IEnumerable<string> GetCategoryNames(this IList<RevitElementType> selection)
        {
            // No distinct step is applied, so two types in one category yield that name twice.
            return selection.Select(ret => ret.CategoryName);
        }

        internal static IEnumerable<string> GetCategoryNames(this IList<RevitInstance> selection)
        {
            return selection.Select(ri => ri.CategoryName);

        }
    }
}
