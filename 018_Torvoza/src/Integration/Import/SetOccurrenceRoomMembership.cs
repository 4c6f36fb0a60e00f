/*
 * Command tying a planned occurrence id to a planned room id, together with an integer equipment
 * list type id.
 */
using Integration.Components.Concepts;
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class SetOccurrenceRoomMembership : ICommand {
        public PlannedRoomId RoomId { get; set; }
        public PlannedOccurrenceId OccurrenceId { get; set; }
        public int EquipmentListTypeId { get; set; }
    }
}
