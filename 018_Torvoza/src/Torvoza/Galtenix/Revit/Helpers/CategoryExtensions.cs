/*
 * Copies a Revit category's subcategories into a new list, returning an empty list rather than
 * null when SubCategories is null or has no entries.
 */
namespace Torvoza.Galtenix.Revit.Helpers
{
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.Revit.DB;

    public static class CategoryExtensions
    {
        public static IEnumerable<Category> GetSubCategories(this Category category)
        {
            var result = new List<Category>();

            if (category.SubCategories == null || category.SubCategories.Size == 0)
            {
                return result;
            }

            result.AddRange(category.SubCategories.Cast<Category>());

            return result;
        }
    }
}
