/*
 * A link between one modelled instance and one planned occurrence.
 */
namespace Integration.Components.Matching
{
    public interface IInstanceLink
    {
        ModelledInstanceInfo Modelled { get; }
        PlannedOccurrenceInfo Planned { get; }
    }
}
