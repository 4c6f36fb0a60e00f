/*
 * Copies a Revit category's subcategories into a new list that callers can enumerate with LINQ.
 */
using Autodesk.Revit.DB;

using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Helpers
{
    public static class CategoryExtensions
    {
        public static IEnumerable<Category> GetSubCategories(this Category category)
        {
            var subCategories = new List<Category>();
            // A null or empty subcategory set yields an empty list, so callers never receive null.
            if (category.SubCategories == null || category.SubCategories.Size == 0)
            {
                return subCategories;
            }

            subCategories.AddRange(category.SubCategories.Cast<Category>());
            return subCategories;
        }
    }
}
