/*
 * Models a category as a name with an optional parent and a list of subcategories. A category's
 * identifier pairs its parent's name with its own.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;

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

        public CategoryRead WithSubCategories(IEnumerable<CategoryRead> subCategories)
        {
            // Copying into a list first means the parent links below are set on the same child
            // objects that later enumerations of SubCategories return.
            SubCategories = subCategories.ToList();
            SubCategories.ForEach(x=>x.Parent = Maybe.AThing(this));
            return this;
        }

        public IIdentifier GetIdentifier()
        {
            // A subcategory yields (parent name, own name), and a top-level category yields (own
            // name, null). For example, "Doors" under "Walls" gives ("Walls", "Doors").
            return Parent
                .Take(parent => new StringIdentifier(parent.Name, Name))
                .Else(() => new StringIdentifier(Name, null));
        }
    }
}
