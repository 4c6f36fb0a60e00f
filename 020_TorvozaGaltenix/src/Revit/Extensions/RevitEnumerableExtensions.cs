using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Extensions
{
	/// <summary>
	/// Provides useful Revit extension methods
	/// </summary>
	internal static class RevitEnumerableExtensions
	{
		/// <summary>
		/// Gets a list of category names in a selection of ElementTypes
		/// </summary>
		/// <param name="selection">The selection</param>
		/// <returns>List of category names</returns>
		internal static IEnumerable<string> GetCategoryNames(this IList<RevitElementType> selection)
		{
			// Returns one name per element and keeps duplicates; the query runs lazily each time
			// it is enumerated.
			return selection.Select(ret => ret.CategoryName);
		}

		/// <summary>
		/// Gets a list of category names in an instance selection
		/// </summary>
		/// <param name="selection">The instance selection</param>
		/// <returns>List of category names</returns>
		internal static IEnumerable<string> GetCategoryNames(this IList<RevitInstance> selection)
		{
			// Returns one name per instance and keeps duplicates; the query runs lazily.
			return selection.Select(ri => ri.CategoryName);
		}
	}
}
