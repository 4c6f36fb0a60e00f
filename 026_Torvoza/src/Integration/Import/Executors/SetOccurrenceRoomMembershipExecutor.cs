using System;
using Domain.Services.Systems;
using Frontend.Infrastructure;
using Infrastructure.Integration.Commands;
using Torvoza.Galtenix.Services.Domain;

namespace Integration.Import.Executors
{
    // The enclosing Integration.Import holds an older IOccurrenceRoomService without the result.
    using IOccurrenceRoomService = Torvoza.Galtenix.Services.Domain.IOccurrenceRoomService;

    /// <summary>
    /// Assigns an occurrence to a planned room for the equipment list type given in the command.
    /// </summary>
    public class SetOccurrenceRoomMembershipExecutor : CommandExecutor<SetOccurrenceRoomMembership> {
        private readonly IPlannedRoomsManager roomsManager;
        private readonly IOccurrencesManager occurrenceManager;
        private readonly IOccurrenceRoomService service;

        public SetOccurrenceRoomMembershipExecutor(IPlannedRoomsManager roomsManager, IOccurrencesManager occurrenceManager, IOccurrenceRoomService service) {
            this.roomsManager = roomsManager;
            this.occurrenceManager = occurrenceManager;
            this.service = service;
        }

        public override Infrastructure.Integration.Commands.ICommandExecutionResult ExecuteConcrete(SetOccurrenceRoomMembership cmd) {
            var targetRoom = roomsManager.GetByID(cmd.RoomId);
            var occurrence = occurrenceManager.GetByID(cmd.OccurrenceId);

            var result = service.SetRoomRelationForOccurrence(occurrence, targetRoom, cmd.EquipmentListTypeId);
            // A result without a value is thrown as a GaltenixException carrying the service's
            // error. It is not returned as a failed result. Success raises no events.
            if (!result.HasValue) {
                throw new GaltenixException(result.Exception);
            }

            return new CommandExecutorResult {
                IsSuccessful = true
            };
        }
    }
}
