/*
 * Wraps a fixed set of Revit categories as a read-only list. In its constructor it builds hash
 * sets of their names and integer ids, so membership checks by name or id do not scan the list.
 */
using Autodesk.Revit.DB;
using Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.RevitServices
{
    internal sealed class CategoryList : ReadOnlyList<Category>
    {
        private readonly HashSet<string> categoryNames;
        private readonly HashSet<int> categoryIds;

        public CategoryList(ICollection<Category> categories) : base(categories)
        {
            // Duplicate names collapse into one entry. Matching uses the default string comparer,
            // so it is case-sensitive.
            categoryNames = new HashSet<string>(this.Select(cat => cat.Name));
            categoryIds = new HashSet<int>(this.Select(cat => cat.Id.IntegerValue));
        }

        public bool Contains(string name)
        {
            return categoryNames.Contains(name);
        }

        public bool Contains(int id)
        {
            return categoryIds.Contains(id);
        }

    }
}
