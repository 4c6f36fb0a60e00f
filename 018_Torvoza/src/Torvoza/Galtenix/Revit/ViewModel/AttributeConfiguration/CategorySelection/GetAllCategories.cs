/*
 * Delegate that supplies the full category set on demand, as CategoryRead items.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
	public delegate IEnumerable<CategoryRead> GetAllCategories();
}
