/*
 * Empty subclass of OccurrenceMatchResultBase; the result kind shows through its type.
 */
namespace Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes
{
    public class NonRoomOccurrenceMatchResult : OccurrenceMatchResultBase
    {
    }
}
