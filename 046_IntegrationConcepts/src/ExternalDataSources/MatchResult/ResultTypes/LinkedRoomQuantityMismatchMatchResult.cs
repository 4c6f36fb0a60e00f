/*
 * Empty subclass of OccurrenceMatchResultBase that adds no members or behaviour.
 */
namespace Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes
{
    public class LinkedRoomQuantityMismatchMatchResult : OccurrenceMatchResultBase
    {
    }
}
