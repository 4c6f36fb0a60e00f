/*
 * Holds a matched modelled instance and planned occurrence, each paired with its system and the
 * system linked to it on the other side; the explicit IInstanceLink members read through Modelled
 * and Planned, so both must be set first.
 */
namespace Integration.Components.Matching
{
    public class InstanceWithSystemLink : IInstanceLink
    {
        ModelledInstanceInfo IInstanceLink.Modelled => Modelled.Instance;
        PlannedOccurrenceInfo IInstanceLink.Planned => Planned.Occurrence;

        public ModelledInstanceWithSystem Modelled { get; set; }
        public PlannedInstanceWithSystem Planned { get; set; }
    }

    public class PlannedInstanceWithSystem
    {
        public PlannedOccurrenceInfo Occurrence { get; set; }
        public PlannedSystemInfo System { get; set; }
        public ModelledSystemInfo LinkedModelledSystem { get; set; }
    }

    public class ModelledInstanceWithSystem
    {
        public ModelledInstanceInfo Instance { get; set; }
        public ModelledSystemInfo System { get; set; }
        public PlannedSystemInfo LinkedPlannedSystem { get; set; }
    }
}
