/*
 * Describes one instance read from the model: its id, its description, and whether it sits in a
 * modelled room and in a modelled space. Each of those two placements is either a linked room or
 * space, or a marker meaning none.
 */
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public class ModelledInstance : IAmModelledInstance
    {
        public ModelledInstanceId Id { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Holds either a modelled room that may be linked or the NotInModelledRoom marker.
        /// </summary>
        public Either<IAmModelledRoomMaybeLinked, NotInModelledRoom> InRoom { get; set; }
        public Either<IAmModelledSpaceMaybeLinked, NotInModelledSpace> InSpace { get; set; }
    }

    public struct NotInModelledRoom
    {
        /// <summary>
        /// Never assigned, so Statement is simply the struct's default value.
        /// </summary>
        public static NotInModelledRoom Statement;
        public override string ToString()
        {
            return "NotInModelledRoom";
        }
    }

    public class NotInModelledSpace
    {
        public static readonly NotInModelledSpace Statement = new NotInModelledSpace();

        public override string ToString()
        {
            return "NotInModelledSpace";
        }
    }
}
