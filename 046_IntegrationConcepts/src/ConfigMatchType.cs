namespace Integration.Concepts
{
    /// <summary>
    /// Values run from no match, through a match on the parent category, to an exact match.
    /// </summary>
    public enum ConfigMatchType
    {
        None,

        MatchesParent,

        Exact,

        // The names other generations of the configuration selection read for the same matches.
        NoMatch = None,
        /// <summary>A one-part (category) identifier matching the parent category of a sub-category.</summary>
        CategoryOnly = MatchesParent,
        /// <summary>Category and sub-category both match (or the category of a top-level item).</summary>
        CategoryAndSubCategory = Exact,
        ExactMatch = Exact,
        Specific = Exact,
        // The add-ins' occurrence sync: a configuration for the element's own category path, or one
        // of a parent category.
        Complete = Exact,
        Partial = MatchesParent
    }
}
