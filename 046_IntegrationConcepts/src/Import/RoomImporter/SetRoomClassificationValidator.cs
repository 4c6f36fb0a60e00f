/*
 * Rejects setting a classification on a room when the room's map for that classification type
 * comes from its template. Otherwise the value passes unchanged.
 */
using Domain;
using Integration.Concepts.Import.Errors;
using Integration.Concepts.Import.Validators;

namespace Integration.Concepts.Import.RoomImporter
{
	internal sealed class SetRoomClassificationValidator : IImportValidator
	{
		private readonly ClassificationType classificationType;

		public SetRoomClassificationValidator(ClassificationType classificationType)
		{
			this.classificationType = classificationType;
		}

		public ValidationResult Validate(object valueToSet, object onItem)
		{
			// The cast throws if onItem is not a Room.
			var room = (Room)onItem;

			var roomClassificationMap = room.GetContainedItem<RoomClassificationMap>(classificationType.Id);

			if (roomClassificationMap.IsFromTemplate())
			{
				string message = "Can not set classification value to room. It already has a value through its connected RDS template / room template";
				// Null when the value is not a ClassificationEntry, including a null value.
				string attemptedValue = (valueToSet as ClassificationEntry)?.CodeAndName;
				return new ValidationResult(valueToSet, new ValueValidationError(attemptedValue, message, classificationType.Name));
			}

			return new ValidationResult(valueToSet);
		}
	}
}
