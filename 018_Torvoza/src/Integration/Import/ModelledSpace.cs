/*
 * Describes a space read from the model: an id, a description, and either the planned room it is
 * linked to or the SpaceNotLinked marker.
 */
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public class ModelledSpace : IAmModelledSpaceMaybeLinked
    {
        public ModelledSpaceId Id { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A space links to a planned room, not to a planned space.
        /// </summary>
        public Either<IAmPlannedRoom, SpaceNotLinked> LinkedPlannedRoom { get; set; }
        public override string ToString()
        {
            return Description;
        }
    }

    public class SpaceNotLinked
    {
        public static SpaceNotLinked Statement = new SpaceNotLinked();
        public SpaceNotLinked()
        {
        }
    }
}
