/*
 * Empty subclass of OccurrenceMatchResultBase; the type alone separates this category.
 */
namespace Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes
{
    public class LinkedRoomQuantityMatchMatchResult : OccurrenceMatchResultBase
    {
    }
}
