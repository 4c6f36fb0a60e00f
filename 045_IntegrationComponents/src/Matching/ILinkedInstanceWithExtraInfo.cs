/*
 * A link whose modelled instance and planned occurrence both carry their linked articles.
 */
namespace Integration.Components.Matching
{
    public interface ILinkedInstanceWithExtraInfo
    {
        IModelledInstanceWithExtraInfo ModelledInstance { get; }
        IPlannedOccurrenceWithExtraInfo PlannedOccurrence { get; }
    }
}
