namespace Integration.Concepts
{
    /// <summary>
    /// The outcome of linking or matching a single item. States include those where only one side
    /// exists, duplicates and invalid keys.
    /// </summary>
    public enum LinkedItemStates
    {
        Linked,

        LinkedOneToMany,

        Matched,

        MatchedOneToMany,

        MatchedToBeCreated,

        NotMatched,

        OnlyGaltenix,

        OnlyExternal,

        NotLinkedGaltenix,

        NotLinkedExternal,

        InvalidKeyGaltenix,

        InvalidKeyExternal,

        DuplicateExternal,

        DuplicateGaltenix,

        /// <summary>
        /// Used when the external key parameter is not defined.
        /// </summary>
        ExternalKeyParamNotDefined
    }
}
