namespace Integration.Concepts
{
    /// <summary>
    /// Values run from no match, through a match on the parent category, to an exact match.
    /// </summary>
    public enum ConfigMatchType
    {
        None,

        MatchesParent,

        Exact
    }
}
