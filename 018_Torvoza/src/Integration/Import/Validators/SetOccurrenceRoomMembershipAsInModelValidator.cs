/*
 * Builds a SetOccurrenceRoomMembership command that places an occurrence in a planned room. The
 * validator first resolves the occurrence id from the request or from the context's created
 * records. It then loads the room and the occurrence through the injected managers. Finally it
 * asks the room service for the best equipment list, keyed by the article's responsibility code.
 * The request becomes invalid if the occurrence cannot be resolved or no equipment list is
 * returned.
 */
using Domain;
using Infrastructure.Integration.Commands;
using Torvoza.Galtenix.Language;
using System;
using System.Linq;

namespace Integration.Import.Validators
{
    public class SetOccurrenceRoomMembershipAsInModelValidator : CommandValidator<SetOccurrenceRoomMembershipAsInModel>
    {
        /// <summary>
        /// The managers and the service are supplied through the constructor and used only inside
        /// Validate.
        /// </summary>
        private readonly IPlannedRoomsManager roomsManager;
        private readonly IOccurrencesManager occurrenceManager;
        private readonly IOccurrenceRoomService occurrenceService;

        public SetOccurrenceRoomMembershipAsInModelValidator(
            IPlannedRoomsManager roomsManager,
            IOccurrencesManager occurrenceManager,
            IOccurrenceRoomService occurrenceService)
        {
            this.roomsManager = roomsManager;
            this.occurrenceManager = occurrenceManager;
            this.occurrenceService = occurrenceService;
        }

        protected override ICommandValidationResult Validate(SetOccurrenceRoomMembershipAsInModel request, ICommandExecutionContext context)
        {

            // This check must come before the lookups below, since they need a resolved occurrence
            // id.
            if (!request.OccurrenceId.HasValue && !context.OccurrenceHasBeenCreatedInDb(request.ModelledComponentIds))
            {
                return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = false,
                    ErrorDescription = String.Format(Language.GetLang("LANG_COMPONENT_WAS_NOT_CREATED_IN_GALTENIX"), request.ModelledComponentIds)
                };
            }

            var room = this.roomsManager.GetByID(request.RoomId);
            // Takes the supplied id if present. Otherwise it uses the id the context recorded for
            // these modelled component ids.
            var occurrenceId = request.OccurrenceId.HasValue ? request.OccurrenceId.Value : context.GetCreatedOccurrenceIdInDb(request.ModelledComponentIds);
            var occurrence = this.occurrenceManager.GetByID(occurrenceId);
            // When the article has no responsibility, an empty code is passed, so list selection
            // then depends on the room alone.
            var equipmentListForOccurrence = this.occurrenceService.GetBestListToAddTo(room, occurrence.Article.Responsibility != null ? occurrence.Article.Responsibility.Code : string.Empty);

            // A null list means the service found no list in this room that fits the occurrence.
            if (equipmentListForOccurrence == null)
            {
                return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = false,
                    ErrorDescription = String.Format(Language.GetLang("LANG_UNABLE_TO_SET_ROOM_RELATION"), room.FunctionNumberAndName, occurrence.ClassificationNumber, string.Join(", ", request.ModelledComponentIds))
                };
            }

            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new SetOccurrenceRoomMembership
                {
                    RoomId = request.RoomId,
                    OccurrenceId = occurrenceId,
                    EquipmentListTypeId = equipmentListForOccurrence.Id
                }
            };

        }
    }
}
