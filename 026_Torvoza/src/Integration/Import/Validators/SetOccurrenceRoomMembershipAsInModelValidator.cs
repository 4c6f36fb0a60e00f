/*
 * Turns a room membership request into a SetOccurrenceRoomMembership command. It first resolves
 * the occurrence id, either from the request or from the context's record of an occurrence created
 * for the modelled components. It then loads the room and the occurrence through the injected
 * managers. Finally it asks the equipment list service for the list type to add to, based on the
 * room and the responsibility code of the occurrence's article. An unresolvable occurrence, or no
 * suitable list type, yields a needed but invalid result with a localised error.
 */
using System.Linq;
using Domain;
using Domain.Services.EquipmentLists;
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;
using Languages;

namespace Integration.Import.Validators
{
    public class SetOccurrenceRoomMembershipAsInModelValidator : CommandValidator<SetOccurrenceRoomMembershipAsInModel>
    {
        /// <summary>
        /// These collaborators are set once by the constructor and only read in Validate.
        /// </summary>
        private readonly IPlannedRoomsManager roomsManager;
        private readonly IOccurrencesManager occurrenceManager;

        private readonly EquipmentListTypeService occurrenceService;

        public SetOccurrenceRoomMembershipAsInModelValidator(IPlannedRoomsManager roomsManager, IOccurrencesManager occurrenceManager, EquipmentListTypeService occurrenceService)
        {
            this.roomsManager = roomsManager;
            this.occurrenceManager = occurrenceManager;
            this.occurrenceService = occurrenceService;
        }

        protected override ICommandValidationResult Validate(SetOccurrenceRoomMembershipAsInModel request, ICommandExecutionContext context)
        {
            if (!request.OccurrenceId.HasValue && !context.OccurrenceHasBeenCreatedInDb(request.ModelledComponentIds))
            {
                return new CommandValidatorResult { IsStillNeeded = true, IsStillValid = false, ErrorDescription = string.Format(Language.GetLang("LANG_COMPONENT_WAS_NOT_CREATED_IN_GALTENIX"), string.Join(", ", request.ModelledComponentIds)) };
            }

            // The room is used only for choosing the list type and for the error text below.
            Room room = this.roomsManager.GetByID(request.RoomId);
            PlannedOccurrenceId occurrenceId = !request.OccurrenceId.HasValue ? context.GetCreatedOccurrenceIdInDb(request.ModelledComponentIds) : request.OccurrenceId.Value;
            Occurrence occurrence = this.occurrenceManager.GetByID(occurrenceId);

            // An article with no responsibility passes an empty code to the list lookup instead of
            // dereferencing null.
            EquipmentListType listType = this.occurrenceService.GetBestListToAddTo(room, occurrence.Article.Responsibility != null ? occurrence.Article.Responsibility.Code : string.Empty);
            // When no list type fits, the error names the room, the occurrence's classification
            // number and the modelled component ids.
            if (listType == null)
            {
                return new CommandValidatorResult { IsStillNeeded = true, IsStillValid = false, ErrorDescription = string.Format(Language.GetLang("LANG_UNABLE_TO_SET_ROOM_RELATION"), room.FunctionNumberAndName, occurrence.ClassificationNumber, string.Join(", ", request.ModelledComponentIds)) };
            }

            var returnValue = new CommandValidatorResult
                                  {
                                      IsStillNeeded = true,
                                      IsStillValid = true,
                                      Command = new SetOccurrenceRoomMembership
                                                    {
                                                        RoomId = request.RoomId,
                                                        OccurrenceId = occurrenceId,
                                                        EquipmentListTypeId = listType.Id
                                                    }
                                  };
            return returnValue;
        }
    }
}
