/*
 * Occurrence-level row that pairs planned and modelled occurrences; the caller can mark it as a
 * mismatch, and the quantity mismatch comes from the two counts.
 */
using Infrastructure.Extensions;
using Integration.Components;

namespace Galtenix.Components.UI.Views.Mapping
{
    public class OccurrenceGroup : Group
    {
        public OccurrenceGroup(string modelledId, string modelledDescription, int modelledQuantity, string plannedId, string plannedDescription, int plannedQuantity, bool isMismatch = false)
            : base(isMismatch)
        {
            Planned = new PlannedOccurrence(plannedId, plannedDescription, plannedQuantity);
            Modelled = new ModelledOccurrence(modelledId, modelledDescription, modelledQuantity);
            // Set after the base constructor cleared it; for example, 2 modelled against 2 planned
            // gives false.
            IsQuantityMismatch = modelledQuantity != plannedQuantity;
        }

        public PlannedOccurrence Planned { get; protected set; }
        public ModelledOccurrence Modelled { get; protected set; }
    }
}
