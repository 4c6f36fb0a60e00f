/*
 * Turns a Revit category into a linked CategoryRead tree, building both its parent above and its
 * subcategories below. Each recursive step hands the node it came from to the next call, so that
 * node is reused instead of built again and the recursion does not bounce between parent and
 * child.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.Classes
{
	public static class CategoryReadFactory
	{
		public static CategoryRead Create(Category category, Maybe<CategoryRead> parentCategoryRead = default(Maybe<CategoryRead>),
			Maybe<CategoryRead> childCategoryRead = default(Maybe<CategoryRead>))
		{
			var categoryRead = new CategoryRead {Name = category.Name};
			categoryRead.AddParent(parentCategoryRead.OrMaybe(() =>
				category.Parent
					.AThingOrNothing()
					.Take(x => Create(x, default(Maybe<CategoryRead>), Maybe.AThing(categoryRead)))));
			categoryRead.WithSubCategories(GetSubCategories(category).Select(child =>
					{
						return
							childCategoryRead
								.If(childRead => childRead.Name == child.Name)
								.Take(childRead => childRead)
								.Else(() => Create(child, Maybe.AThing(categoryRead)));
					}
				).ToList());
			return categoryRead;
		}

		/// <summary>
		/// A null subcategory collection becomes an empty sequence, and OfType&lt;Category&gt;
		/// types the items of the non-generic collection.
		/// </summary>
		[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
		private static IEnumerable<Category> GetSubCategories(Category category)
		{
			if (category.SubCategories == null)
			{
				return Enumerable.Empty<Category>();
			}

			return category.SubCategories.OfType<Category>();
		}
	}
}
