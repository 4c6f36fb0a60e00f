/*
 * Looks up a room and an occurrence by id and has the room service relate them under the command's
 * equipment list type. It reports success whenever the service call returns.
 */
namespace Integration.Import.Executors
{
	using Domain;
	using Infrastructure.Integration.Commands;
	using Integration.Revit;

	public class SetOccurrenceRoomMembershipExecutor : CommandExecutor<SetOccurrenceRoomMembership>
	{
		private readonly IPlannedRoomsManager roomsManager;
		private readonly IOccurrencesManager occurrenceManager;
		private readonly IOccurrenceRoomService service;

		public SetOccurrenceRoomMembershipExecutor(
			IPlannedRoomsManager roomsManager,
			IOccurrencesManager occurrenceManager,
			IOccurrenceRoomService service)
		{
			this.roomsManager = roomsManager;
			this.occurrenceManager = occurrenceManager;
			this.service = service;
		}

		public override ICommandExecutionResult ExecuteConcrete(SetOccurrenceRoomMembership cmd)
		{
			var room = this.roomsManager.GetByID(cmd.RoomId);
			var occurrence = this.occurrenceManager.GetByID(cmd.OccurrenceId);
			
			this.service.SetRoomRelationForOccurrence(occurrence, room, cmd.EquipmentListTypeId);

			// No event is emitted, so the execution context holds nothing searchable for this
			// step.
			return new CommandExecutorResult { IsSuccessful = true };
		}
	}
}
