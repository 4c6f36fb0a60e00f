/*
 * Bundles a domain Room with its external id, room key, space key and description as plain
 * settable properties.
 */
namespace Integration.Components.Loading.Planned
{
    using Concepts;

    using Domain;

    public class PlannedRoomContainer : IPlannedRoomContainer
    {
        public Room Native { get; set; }

        public PlannedRoomExtId ExtID { get; set; }

        public PlannedRoomKey RoomKey { get; set; }

        public PlannedRoomKey SpaceKey { get; set; }

        public string Description { get; set; }
    }
}
