/*
 * Carries the room data for one modelled instance and its planned occurrence. The modelled side
 * holds its room, its space and the planned rooms linked to each. The planned side holds its room
 * and the modelled room and space linked to it. IInstanceLink is served through the nested
 * Instance and Occurrence, which requires Modelled and Planned to be set.
 */
namespace Integration.Components.Matching
{
    public class InstanceWithRoomLink : IInstanceLink
    {
        ModelledInstanceInfo IInstanceLink.Modelled
        {
            get { return Modelled.Instance; }
        }

        PlannedOccurrenceInfo IInstanceLink.Planned
        {
            get { return Planned.Occurrence; }
        }

        public ModelledInstanceWithRoom Modelled { get; set; }
        public PlannedInstanceWithRoom Planned { get; set; }
    }

    public class ModelledInstanceWithRoom
    {
        public ModelledInstanceInfo Instance { get; set; }
        public ModelledRoomInfo Room { get; set; }
        public ModelledSpaceInfo Space { get; set; }
        public PlannedRoomInfo PlannedRoomLinkedToRoom { get; set; }
        public PlannedRoomInfo PlannedRoomLinkedToSpace { get; set; }
    }

    public class PlannedInstanceWithRoom
    {
        public PlannedOccurrenceInfo Occurrence { get; set; }
        public PlannedRoomInfo Room { get; set; }
        public ModelledRoomInfo LinkedModelledRoom { get; set; }
        public ModelledSpaceInfo LinkedModelledSpace { get; set; }
    }
}
