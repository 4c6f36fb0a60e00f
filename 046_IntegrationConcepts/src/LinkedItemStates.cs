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
        ExternalKeyParamNotDefined,

        // The names the newer sync screens and the plug-ins use for the states above.
        /// <summary>No state of its own: a pair built with both sides, as Linked.</summary>
        None = Linked,
        /// <summary>An external element whose item is not linked.</summary>
        NotLinked = NotLinkedExternal,
        UnlinkedGaltenix = OnlyGaltenix,
        UnlinkedExternalApplication = OnlyExternal,
        DuplicateExternalApplication = DuplicateExternal,
        /// <summary>An external element that lacks the key parameter.</summary>
        MissingIdFromExternalApplication = ExternalKeyParamNotDefined,

        /// <summary>
        /// An item whose key value is empty: the key attribute on its side is read-only, or it can be filled in.
        /// </summary>
        KeyParameterReadOnlyGaltenix,
        MissingKeyParameterGaltenix,
        KeyParameterReadOnlyExternalApplication,
        MissingKeyParameterExternalApplication,

        /// <summary>An external element offered for a new link (no item is linked to it yet).</summary>
        LinkingCreation,

        /// <summary>A pair shown for information (just linked by the user).</summary>
        Info,

        // The add-ins' occurrence sync list: an instance matched to a planned occurrence, one the
        // model holds and galteNix does not plan.
        MatchedLinked = Matched,
        OnlyInModel = OnlyExternal
    }
}
