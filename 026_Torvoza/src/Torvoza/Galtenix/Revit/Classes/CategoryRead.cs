/*
 * Places a category name in a tree, linking it to an optional parent and to its subcategories, and
 * derives a two-part identifier from that position.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Revit.Classes
{
	public class CategoryRead
	{
		public string Name { get; set; }
		public Maybe<CategoryRead> Parent { get; private set; } = Maybe<CategoryRead>.Nothing;
		public IEnumerable<CategoryRead> SubCategories { get; private set; } = Enumerable.Empty<CategoryRead>();

		public CategoryRead AddParent(Maybe<CategoryRead> parentCategory)
		{
			Parent = parentCategory;
			return this;
		}
        
		/// <summary>
		/// Copies the sequence to a list and points every child's Parent at this node, replacing
		/// any parent the child had.
		/// </summary>
		public CategoryRead WithSubCategories(IEnumerable<CategoryRead> subCategories)
		{
			SubCategories = subCategories.ToList();
			SubCategories.ForEach(x => x.Parent = Maybe.AThing(this));
			return this;
		}

		/// <summary>
		/// A subcategory "B" under "A" yields ("A", "B"), and a top-level "A" yields ("A", null).
		/// </summary>
		public IIdentifier GetIdentifier()
		{
			return Parent.Take(parent => new StringIdentifier(parent.Name, Name))
				.Else(() => new StringIdentifier(Name, null));
		}
	}
}
