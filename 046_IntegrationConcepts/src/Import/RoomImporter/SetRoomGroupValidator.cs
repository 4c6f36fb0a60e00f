/*
 * Rejects assigning a room to a group of the given group type when the room's membership map for
 * that type comes from its template. The rejection reports a localized message under the group
 * type's name. Otherwise the value passes unchanged.
 */
using Domain;
using Infrastructure.Data;
using Integration.Concepts.Import.Errors;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;

namespace Integration.Concepts.Import.RoomImporter
{
    public sealed class SetRoomGroupValidator : IImportValidator
    {
        private readonly RoomGroupType roomGroupType;

        public SetRoomGroupValidator(RoomGroupType roomGroupType)
        {
            this.roomGroupType = roomGroupType;
        }

        public ValidationResult Validate(object valueToSet, object onItem)
        {
            var room = (Room)onItem;

            var roomGroupRoomMap = room.GetContainedItem<RoomGroupRoomMap>(roomGroupType.Id);

            if (roomGroupRoomMap.IsFromTemplate())
            {
                var message = Languages.Language.GetLang("LANG_ERROR_210");
                // The attempted value is the group's name, or null when the value is not a
                // RoomGroup.
                var attemptedValue = (valueToSet as RoomGroup)?.Name;
                return new ValidationResult(valueToSet, new ValueValidationError(attemptedValue, message, roomGroupType.Name));
            }

            return new ValidationResult(valueToSet);
        }
    }
}
