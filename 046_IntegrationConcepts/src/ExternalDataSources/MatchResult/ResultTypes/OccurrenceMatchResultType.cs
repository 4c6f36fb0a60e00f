/*
 * The kinds of outcome when Galtenix occurrences are compared with model instances, distinguished
 * by room link, quantity and which side holds them.
 */
namespace Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes
{
    public enum OccurrenceMatchResultType
    {
        Unmatched,

        LinkedRoomAndQuantityMatch,

        LinkedRoomAndQuantityMismatch,

        OnlyGaltenixOccurrences,

        OnlyModelInstances,

        OnlyModelInstancesWithoutMatchingRoom,

        OnlyModelInstancesWithoutMatchingArticle,

        NonRoomOccurrence
    }
}
