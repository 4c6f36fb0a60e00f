/*
 * Holds one room row that pairs a planned room and a modelled room, each with an ID, a description
 * and a quantity. The isMismatch argument goes to the base class. IsQuantityMismatch is worked out
 * separately from the two quantities, so 3 modelled against 2 planned sets it to true.
 */
namespace Galtenix.Components.UI.Views.Mapping
{
    public class RoomGroup : Group
    {

        public PlannedRoom Planned { get; protected set; }
        public ModelledRoom Modelled { get; protected set; }

        public RoomGroup(
            string modelledId,
            string modelledDescription,
            int modelledQuantity,
            string plannedId,
            string plannedDescription,
            int plannedQuantity,
            bool isMismatch = false) : base(isMismatch)
        {
            this.Planned = new PlannedRoom(plannedId, plannedDescription, plannedQuantity);
            this.Modelled = new ModelledRoom(modelledId, modelledDescription, modelledQuantity);
            this.IsQuantityMismatch = modelledQuantity != plannedQuantity;
        }
    }
}
