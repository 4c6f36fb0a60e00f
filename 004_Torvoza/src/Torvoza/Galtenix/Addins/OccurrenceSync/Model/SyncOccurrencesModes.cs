using System;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// Bits may be combined; each one switches on one step of the sync.
    /// </summary>
    [Flags]
    public enum SyncOccurrencesModes
    {
        None = 0,
        UpdateModel = 1,
        /// <summary>
        /// The quantity flags sit next to the plain update flags for each side, model and database.
        /// </summary>
        UpdateQuantityModel = 1 << 1,

        UpdateGaltenix = 1 << 2,
        UpdateQuantityGaltenix = 1 << 3,

        SynchronizeNotLinked = 1 << 4,
        LinkMatchedInstances = 1 << 5,

        SynchronizeAmbiguous = 1 << 6,

        SplitOccurrences = 1 << 7,
        DeleteInstancesWithoutArticle = 1 << 8,
        DeleteOccurrencesWithoutArticle = 1 << 9,
        /// <summary>
        /// A full split also deletes the model instances that have no article.
        /// </summary>
        SplitOccurrencesCompletely = SplitOccurrences | DeleteInstancesWithoutArticle,

        /// <summary>
        /// The default sync updates both sides but leaves quantities alone.
        /// </summary>
        DefaultSynchronize = UpdateModel | UpdateGaltenix | LinkMatchedInstances | SynchronizeNotLinked | SplitOccurrences,
        /// <summary>
        /// Updates the database side, including quantities, and splits occurrences.
        /// </summary>
        DefaultUpdateGaltenix = UpdateGaltenix | UpdateQuantityGaltenix | LinkMatchedInstances | SynchronizeNotLinked | SplitOccurrences,

        /// <summary>
        /// Updates the model side, including quantities, without splitting.
        /// </summary>
        DefaultUpdateModel = UpdateModel | UpdateQuantityModel | LinkMatchedInstances | SynchronizeNotLinked,

        // The names the Revit plug-in's FF&E lists set for the same steps.
        ChangeModel = UpdateModel,
        Split = SplitOccurrences,
        /// <summary>
        /// Matching the not yet linked items of both sides and linking the matches.
        /// </summary>
        MatchInModelAndGaltenix = SynchronizeNotLinked | LinkMatchedInstances,
        /// <summary>
        /// The lists' "solve ambiguities" setting: ambiguous matches are synced too.
        /// </summary>
        SolvingAmbiguities = SynchronizeAmbiguous,
        CreateMissingLinksOnAmbiguity = SynchronizeAmbiguous,

        // Further requests the FF&E lists set; the lists read PlanInGaltenix and
        // CreateNewArticleWithProperties themselves, SyncOptions reads none of them.
        SyncData = 1 << 10,
        MatchByUniqueIdAndDisciplienCodeOnlyIfInModelOrNew = 1 << 11,
        CreateNewOccurrencesEvenIfRoomIsNotModeled = 1 << 12,
        PlanInGaltenix = 1 << 13,
        IgnoreOccurrenceRestrictionsSetForModelledInstances = 1 << 14,
        CreateNewArticleWithProperties = 1 << 15,
        PreventPrimaryInModel = 1 << 16,
        PreventSecondaryInModel = 1 << 17,
        PreventSecondaryOrphaning = 1 << 18
    }

    public enum ResultCategory
    {
        Completed,
        DiscrepantValues,
        AmbiguousMatch,
        GeneralError,
        // Named by the room results' default filter (hidden there); no result is given it.
        NoGaltenixArticlesFound,
        // The names the Revit plug-in's result filter gives the three categories.
        Discrepancies = DiscrepantValues,
        Ambiguity = AmbiguousMatch,
        Errors = GeneralError
    }

    public enum ResultSeverity
    {
        Completed,
        Warning,
        Error
    }
}
