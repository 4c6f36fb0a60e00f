/*
 * Empty subclass of OccurrenceMatchResultBase; no state beyond the base class.
 */
namespace Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes
{
    public class ModelOnlyInstancesWithoutMatchingRoomMatchResult : OccurrenceMatchResultBase
    {
    }
}
