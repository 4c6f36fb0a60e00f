/*
 * Read-only list of category identifiers, each made of a PartOne and an optional PartTwo, that
 * rates how well an external item's category fits any of them.
 */
namespace Integration.Concepts
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public sealed class IdentifierCollection : ReadOnlyCollection<IIdentifier>, IIdentifierCollection
    {
        public IdentifierCollection(IList<IIdentifier> list) : base(list)
        {
        }

        public ConfigMatchType IsMatch(IHaveCategory externalItem)
        {
            // The <= guards only let matchType move up in enum order, so the best fit found wins
            // regardless of the order of the identifiers.
            var matchType = ConfigMatchType.None;

            // For a subcategory, PartOne is compared with the parent name. A lone PartOne fits
            // only the parent, while a match on both parts is exact. Example: parent "Doors" with
            // category "Fire" gives MatchesParent for ("Doors") and Exact for ("Doors", "Fire").
            if (externalItem.IsCategorySubCategory)
            {
                foreach (var identifier in this)
                {
                    if (string.IsNullOrEmpty(identifier.PartTwo))
                    {
                        if (externalItem.ParentCategoryName == identifier.PartOne && matchType <= ConfigMatchType.MatchesParent)
                            matchType = ConfigMatchType.MatchesParent;
                    }
                    else
                    {
                        if (externalItem.ParentCategoryName == identifier.PartOne && externalItem.CategoryName == identifier.PartTwo && matchType <= ConfigMatchType.Exact)
                            matchType = ConfigMatchType.Exact;
                    }
                }
            }
            else
            {
                foreach (var identifier in this)
                {
                    // A top-level category can match only an identifier that has no PartTwo.
                    if (string.IsNullOrEmpty(identifier.PartTwo) && identifier.PartOne == externalItem.CategoryName && matchType <= ConfigMatchType.Exact)
                        matchType = ConfigMatchType.Exact;
                }
            }

            return matchType;
        }
    }
}
