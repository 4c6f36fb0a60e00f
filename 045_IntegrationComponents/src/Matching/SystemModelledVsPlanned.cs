/*
 * Pairs a modelled system with the planned system linked to it.
 */
namespace Integration.Components.Matching
{
    public sealed class SystemModelledVsPlanned
    {
        public IModelledSystem Modelled { get; set; }
        public IPlannedSystem Planned { get; set; }
    }
}
