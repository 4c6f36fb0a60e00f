/*
 * Describes a room read from the model: an id, a description, and either the planned room it is
 * linked to or the RoomNotLinked marker.
 */
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public class ModelledRoom : IAmModelledRoomMaybeLinked
    {
        public ModelledRoomId Id { get; set; }
        public string Description { get; set; }
        public Either<IAmPlannedRoom, RoomNotLinked> LinkedPlannedRoom { get; set; }

        public override string ToString()
        {
            // The description is the room's display text.
            return Description;
        }
    }

    public class RoomNotLinked
    {
        /// <summary>
        /// Shared marker for the unlinked case. The public constructor still allows separate
        /// instances.
        /// </summary>
        public static RoomNotLinked Statement = new RoomNotLinked();
        public RoomNotLinked() { }
    }
}
