/*
 * Pairs modelled instance info with planned occurrence info in one mutable link.
 */
namespace Integration.Components.Matching
{
    public class InstanceLink : IInstanceLink
    {
        public ModelledInstanceInfo Modelled { get; set; }
        public PlannedOccurrenceInfo Planned { get; set; }
    }
}
