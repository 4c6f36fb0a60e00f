/*
 * Read-only list of category identifiers that rates how well an item's category matches it. An
 * identifier with only PartOne names a category; one with both parts names a parent category and a
 * sub-category.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Integration.Concepts;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class IdentifierCollection : ReadOnlyCollection<IIdentifier>, IIdentifierCollection
    {
        public IdentifierCollection(IList<IIdentifier> list) : base(list)
        {
        }

        public ConfigMatchType IsMatch(IHaveCategory externalItem)
        {
            var foundMatchType = ConfigMatchType.No;

            // Sub-category items compare PartOne with the parent name: a bare PartOne can yield
            // ParentCategory, while a full pair can yield CategoryAndSubcategory.
            if (externalItem.IsCategorySubCategory)
            {
                foreach (var catId in this)
                {
                    if (string.IsNullOrEmpty(catId.PartTwo))
                    {
                        if (externalItem.ParentCategoryName.Equals(catId.PartOne))
                        {
                            // The <= guards let foundMatchType only rise in enum order, so the
                            // best match over all entries wins whatever their order; an empty
                            // collection returns No.
                            if (foundMatchType <= ConfigMatchType.ParentCategory)
                            {
                                foundMatchType = ConfigMatchType.ParentCategory;
                            }
                        }
                    }
                    else if (externalItem.ParentCategoryName.Equals(catId.PartOne) && externalItem.CategoryName.Equals(catId.PartTwo))
                    {
                        if (foundMatchType <= ConfigMatchType.CategoryAndSubcategory)
                        {
                            foundMatchType = ConfigMatchType.CategoryAndSubcategory;
                        }
                    }
                }
            }
            else
            {
                // Top-level items match only identifiers without PartTwo whose PartOne equals
                // CategoryName. Example: entries 'Doors' and 'Walls#Inner' match a top-level
                // 'Doors' item through the first entry.
                foreach (var myId in this)
                {
                    if (string.IsNullOrEmpty(myId.PartTwo) && myId.PartOne.Equals(externalItem.CategoryName))
                    {
                        if (foundMatchType <= ConfigMatchType.CategoryAndSubcategory)
                        {
                            foundMatchType = ConfigMatchType.CategoryAndSubcategory;
                        }
                    }
                }
            }

            return foundMatchType;
        }
    }
}
