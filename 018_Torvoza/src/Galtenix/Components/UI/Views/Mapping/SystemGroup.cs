/*
 * Holds one system row that pairs a planned system with a modelled system. It always passes false
 * as the base mismatch flag. IsQuantityMismatch is set whenever the modelled and planned
 * quantities differ, e.g. 5 against 5 gives false.
 */
namespace Galtenix.Components.UI.Views.Mapping
{
    public class SystemGroup : Group
    {
        public PlannedSystem Planned { get; protected set; }
        public ModelledSystem Modelled { get; protected set; }

        public SystemGroup(
            string modelledId,
            string modelledDescription,
            int modelledQuantity,
            string plannedId,
            string plannedDescription,
            int plannedQuantity) : base(false)
        {
            this.Planned = new PlannedSystem(plannedId, plannedDescription, plannedQuantity);
            this.Modelled = new ModelledSystem(modelledId, modelledDescription, modelledQuantity);
            this.IsQuantityMismatch = modelledQuantity != plannedQuantity;
        }
    }
}
