/*
 * Describes a planned occurrence for import: an id, a description, a quantity, and either its
 * planned room or the NotInPlannedRoom marker.
 */
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public class PlannedOccurrence : IAmPlannedOccurrence
    {
        public PlannedOccurrenceId Id { get; set; }
        public string Description { get; set; }
        public int Quantity { get; set; }
        public Either<IAmPlannedRoom, NotInPlannedRoom> InRoom { get; set; }
    }

    public class NotInPlannedRoom
    {
        /// <summary>
        /// Because the field is readonly, every caller shares this one marker instance.
        /// </summary>
        public static readonly NotInPlannedRoom Statement = new NotInPlannedRoom();

        public override string ToString()
        {
            return "NotInPlannedRoom";
        }
    }
}
