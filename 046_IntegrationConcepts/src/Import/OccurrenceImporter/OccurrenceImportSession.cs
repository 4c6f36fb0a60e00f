/*
 * Collects the room, equipment list type and category columns of one imported row in session
 * fields instead of setting them on the item, then applies them to the occurrence in
 * ProcessItemAttributeValues. ShouldSetItemAttributeValueOnSession selects those three attribute
 * ids, and SetItemAttributeValue stores their values. ClearItemAttributeValues resets the fields,
 * and values left from an earlier row would otherwise still be seen. Processing branches three
 * ways: new occurrences, existing ones without a room, and existing ones in a room. Each branch
 * checks the collected values, resolves the category name against cached categories, and on
 * failure logs a localized error and returns false.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.Import.Errors;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    public class OccurrenceImportSession : IImportSession<Occurrence>
    {
        private readonly IItemCache itemCache;
        private readonly IEquipmentListService equipmentListService;

        /// <summary>
        /// Per-row values gathered by SetItemAttributeValue. category is never set from input; it
        /// is resolved from categoryName during processing and kept until the next clear.
        /// </summary>
        private Room room;
        private EquipmentListType equipmentListType;
        private string categoryName;
        private EquipmentListCategory category;

        public OccurrenceImportSession(IItemCache itemCache, IEquipmentListService equipmentListService)
        {
            this.itemCache = itemCache;
            this.equipmentListService = equipmentListService;
            SelectedEquipmentListType = null;
        }

        /// <summary>
        /// Set from outside. When not null, it replaces any list type read from the row once
        /// processing starts.
        /// </summary>
        public EquipmentListType SelectedEquipmentListType { get; set; }

        /// <summary>
        /// Only the row-gathered fields count here, so a SelectedEquipmentListType on its own does
        /// not trigger processing.
        /// </summary>
        private bool AnyAttributeValuesToProcess =>
            room != null ||
            equipmentListType != null ||
            categoryName != null ||
            category != null;

        public void OnSessionInitialize()
        {
        }

        public void OnSessionCompleted()
        {
        }

        public void OnItemsImported(IEnumerable<Occurrence> items)
        {
        }

        public void OnItemsUpdated(IEnumerable<Occurrence> items)
        {
        }

        public void ClearItemAttributeValues()
        {
            room = null;
            equipmentListType = null;
            categoryName = null;
            category = null;
        }

        /// <summary>
        /// Returns true with nothing changed when the row gave no session values, and false when
        /// the item is not an Occurrence. Otherwise it returns the result of the branch for new,
        /// roomless or room-bound occurrences.
        /// </summary>
        public bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context, ImportLogger logger)
        {
            if (!AnyAttributeValuesToProcess)
                return true;

            var occurrence = onItem as Occurrence;
            if (occurrence == null)
                return false;

            // This runs after the early return above, so it only matters when the row supplied at
            // least one session value.
            if (SelectedEquipmentListType != null)
                equipmentListType = SelectedEquipmentListType;

            if (occurrence.IsNew)
                return HandleNewOccurrence(occurrence, context, logger);

            return occurrence.Room == null ?
                HandleUpdatedOccurrence(occurrence, context, logger) :
                HandleUpdatedRoomOccurrence(occurrence, context, logger);
        }

        /// <summary>
        /// The array holds the three attribute string ids that SetItemAttributeValue handles; any
        /// other id returns false.
        /// </summary>
        public bool ShouldSetItemAttributeValueOnSession(IImportAttribute forAttribute)
        {
            var session = new[]
            {
                "room_id_prop",
                "equipment_list_type_id_prop",
                "category_id",
            };

            var attributeStringId = forAttribute.AttributeDefinition.StringId;

            return session.Contains(attributeStringId);
        }

        /// <summary>
        /// Stores the value in the field for its attribute id. A value of the wrong type becomes
        /// null through 'as', and the category is kept as a name to be resolved later. An unknown
        /// id logs a validation error instead of throwing.
        /// </summary>
        public void SetItemAttributeValue(DbParametricItem onItem, ImportConfigurationElement configurationElement, object value, IImportDataContext context, ImportLogger logger)
        {
            var definitionStringId = configurationElement.ImportAttribute.AttributeDefinition.StringId;

            if (definitionStringId == "room_id_prop")
            {
                room = value as Room;
            }
            else if (definitionStringId == "equipment_list_type_id_prop")
            {
                equipmentListType = value as EquipmentListType;
            }
            else if (definitionStringId == "category_id")
            {
                categoryName = value as string;
            }
            else
            {
                logger.LogError(new ValueValidationError(value, "Could not set value for property with invalid property id: " + definitionStringId), context);
            }
        }

        /// <summary>
        /// Checks the gathered values for a new occurrence and attaches it to the room's equipment
        /// list of the given type.
        /// </summary>
        private bool HandleNewOccurrence(Occurrence occurrence, IImportDataContext context, ImportLogger logger)
        {
            // No room, equipment list type or category was chosen during import, 
            // so just continue adding the occurrence to the current room, equipment list etc when importing.
            if (room == null && equipmentListType == null && category == null)
                return true;

            // If one of the above were set, 
            // there needs to also be both room and equipment list type.
            // If an equipment list category is needed, it also needs to be set.
            if (room == null)
            {
                logger.LogError(new ValueNotSetError(Language.GetLang("LANG_ROOM_NOT_SPECIFIED")), context);
                return false;
            }

            if (equipmentListType == null)
            {
                logger.LogError(new ValueNotSetError(Language.GetLang("LANG_EQUIPMENT_LIST_TYPE_NOT_SPECIFIED")), context);
                return false;
            }

            // The category is resolved only when the list type uses categories and none was
            // resolved earlier for this row. A blank or whitespace name logs the valid options,
            // for example 'A', 'B'.
            if (equipmentListType.HasCategories && category == null)
            {
                var equipmentListCategories = GetEquipmentListCategories(equipmentListType.Id);

                if (categoryName == null || string.IsNullOrEmpty(categoryName.Trim()))
                {
                    var categoryNames = string.Join(", ", equipmentListCategories.Select(elc => $"'{elc.Name}'"));
                    logger.LogError(new ValueValidationError(categoryName, $"{Language.GetLang("LANG_NOT_A_VALID_OPTION")} {categoryNames}"), context);
                    return false;
                }

                // The name is matched with CultureEquals against each category of this list type,
                // and the first match wins.
                category = equipmentListCategories.FirstOrDefault(c => c.Name.CultureEquals(categoryName, true));
                if (category == null)
                {
                    var categoryNames = string.Join(", ", equipmentListCategories.Select(elc => $"'{elc.Name}'"));
                    logger.LogError(new ValueValidationError(categoryName, $"{Language.GetLang("LANG_NOT_A_VALID_OPTION")} {categoryNames}"), context);
                    return false;
                }
            }

            // When the room has no list of this type, equipmentListService.CreateUnique is asked
            // to create one. A list that exists but comes from a room template is refused.
            var roomEquipmentType = GetRoomEquipmentType(room, equipmentListType.Id);
            if (roomEquipmentType == null)
            {
                if (!equipmentListService.CreateUnique(new List<Room> { room }, equipmentListType))
                {
                    logger.LogError(new OperationFailedError(Language.GetLang("LANG_CREATING_UNIQUE_ITEM_LIST_FAILED")), context);
                    return false;
                }
            }
            else if (roomEquipmentType.EquipmentStatus == EquipmentStatus.FromTemplate)
            {
                logger.LogError(new OperationFailedError(Language.GetLang("LANG_ROOM_HAS_EQUIPMENT_LIST_FROM_ROOM_TEMPLATE_CANNOT_ADD_OCCURRENCE")), context);
                return false;
            }

            // The occurrence gets a fresh RoomEquipmentType for room and type, not the instance
            // found above, which served only for the checks.
            roomEquipmentType = new RoomEquipmentType(room, equipmentListType);

            occurrence.RoomEquipmentType = roomEquipmentType;

            // CategoryId is written only when a category was resolved; otherwise the occurrence
            // keeps its current value.
            if (category != null)
                occurrence.CategoryId = category.Id;

            return true;
        }

        /// <summary>
        /// Handles an existing occurrence that has no room. Unlike the new case there is no early
        /// success, so both room and list type must be present.
        /// </summary>
        private bool HandleUpdatedOccurrence(Occurrence occurrence, IImportDataContext context, ImportLogger logger)
        {
            // No room, equipment list type and category was chosen during import,
            // It does not make sense to handle a non-new occurrence without being given a room to save it to 
            // (the same room as it belongs to, and a valid equipment).
            if (room == null)
            {
                logger.LogError(new ValueNotSetError(Language.GetLang("LANG_ROOM_NOT_SPECIFIED")), context);
                return false;
            }

            if (equipmentListType == null)
            {
                logger.LogError(new ValueNotSetError(Language.GetLang("LANG_EQUIPMENT_LIST_TYPE_NOT_SPECIFIED")), context);
                return false;
            }

            if (equipmentListType.HasCategories && category == null)
            {
                // Here a blank name logs a not-specified error instead of listing options, and
                // categories are fetched only after that check.
                if (categoryName == null || string.IsNullOrEmpty(categoryName.Trim()))
                {
                    logger.LogError(new ValueNotSetError(Language.GetLang("LANG_EQUIPMENT_LIST_CATEGORY_NOT_SPECIFIED")), context);
                    return false;
                }

                var equipmentListCategories = GetEquipmentListCategories(equipmentListType.Id);
                category = equipmentListCategories.FirstOrDefault(c => c.Name.CultureEquals(categoryName, true));
                if (category == null)
                {
                    var categoryNames = string.Join(", ", equipmentListCategories.Select(elc => $"'{elc.Name}'"));
                    logger.LogError(new ValueValidationError(categoryName, $"{Language.GetLang("LANG_NOT_A_VALID_OPTION")} {categoryNames}"), context);
                    return false;
                }
            }

            // From here the steps match HandleNewOccurrence: create the list if missing, refuse
            // template lists, attach a fresh RoomEquipmentType, and set CategoryId if one was
            // resolved.
            var roomEquipmentType = GetRoomEquipmentType(room, equipmentListType.Id);
            if (roomEquipmentType == null)
            {
                if (!equipmentListService.CreateUnique(new List<Room> { room }, equipmentListType))
                {
                    logger.LogError(new OperationFailedError(Language.GetLang("LANG_CREATING_UNIQUE_ITEM_LIST_FAILED")), context);
                    return false;
                }
            }
            else if (roomEquipmentType.EquipmentStatus == EquipmentStatus.FromTemplate)
            {
                logger.LogError(new OperationFailedError(Language.GetLang("LANG_ROOM_HAS_EQUIPMENT_LIST_FROM_ROOM_TEMPLATE_CANNOT_ADD_OCCURRENCE")), context);
                return false;
            }

            roomEquipmentType = new RoomEquipmentType(room, equipmentListType);

            occurrence.RoomEquipmentType = roomEquipmentType;

            if (category != null)
                occurrence.CategoryId = category.Id;

            return true;
        }

        /// <summary>
        /// Handles an existing occurrence already in a room. The row may not clear or change the
        /// room or list type; it can only confirm them and change the category.
        /// </summary>
        private bool HandleUpdatedRoomOccurrence(Occurrence occurrence, IImportDataContext context, ImportLogger logger)
        {
            if (room == null)
            {
                logger.LogError(new ValueNotSetError(Language.GetLang("LANG_NOT_ALLOWED_TO_REMOVE_A_ROOM_FROM_AN_OCCURRENCE")), context);
                return false;
            }

            if (equipmentListType == null)
            {
                logger.LogError(new ValueNotSetError(Language.GetLang("LANG_NOT_ALLOWED_TO_REMOVE_AN_EQUIPMENT_LIST_FROM_AN_OCCURRENCE")), context);
                return false;
            }

            // Whether a category is needed depends on the occurrence's current list type, while
            // the lookup uses the list type given in the row.
            if (occurrence.EquipmentListType.HasCategories && category == null)
            {
                if (categoryName == null || string.IsNullOrEmpty(categoryName.Trim()))
                {
                    logger.LogError(new ValueNotSetError(Language.GetLang("LANG_NOT_ALLOWED_TO_REMOVE_AN_EQUIPMENT_LIST_CATEGORY_FROM_AN_OCCURRENCE")), context);
                    return false;
                }

                var equipmentListCategories = GetEquipmentListCategories(equipmentListType.Id);
                category = equipmentListCategories
                    .FirstOrDefault(c => c.Name.CultureEquals(categoryName, true));

                if (category == null)
                {
                    var categoryNames = string.Join(", ", equipmentListCategories.Select(elc => $"'{elc.Name}'"));
                    logger.LogError(new ValueValidationError(categoryName, $"{Language.GetLang("LANG_NOT_A_VALID_OPTION")} {categoryNames}"), context);
                    return false;
                }
            }

            // This checks the occurrence's own list, so a list from a room template fails even
            // when room and type match.
            if (occurrence.RoomEquipmentType.EquipmentStatus == EquipmentStatus.FromTemplate)
            {
                logger.LogError(new OperationFailedError(Language.GetLang("LANG_ROOM_HAS_EQUIPMENT_LIST_FROM_ROOM_TEMPLATE_CANNOT_ADD_OCCURRENCE")), context);
                return false;
            }

            // Rooms and list types are compared by Id. The message shows the old and new
            // RoomFunctionNumber, or the old and new list names below.
            if (occurrence.Room.Id != room.Id)
            {
                var message = $"{Language.GetLang("LANG_OLD")}: {occurrence.Room.RoomFunctionNumber} {Language.GetLang("LANG_NEW")}: {room.RoomFunctionNumber}";
                logger.LogError(new ValueValidationError(message, Language.GetLang("LANG_NOT_ALLOWED_TO_MOVE_OCCURRENCE_TO_ANOTHER_ROOM")), context);
                return false;
            }

            if (occurrence.EquipmentListType.Id != equipmentListType.Id)
            {
                var message = $"{Language.GetLang("LANG_OLD")}: {occurrence.EquipmentListType.Name} {Language.GetLang("LANG_NEW")}: {equipmentListType.Name}";
                logger.LogError(new ValueValidationError(message, Language.GetLang("LANG_NOT_ALLOWED_TO_MOVE_OCCURRENCE_TO_ANOTHER_EQUIPMENT_LIST")), context);
                return false;
            }

            // Only the category may change here. Both paths return true; the first writes the new
            // CategoryId before returning.
            if (equipmentListType.HasCategories && occurrence.CategoryId != category.Id)
            {
                occurrence.CategoryId = category.Id;
                return true;
            }

            return true;
        }

        /// <summary>
        /// Returns null when the room is null, has no RoomEquipmentTypes collection, or has no list
        /// with this type id.
        /// </summary>
        private RoomEquipmentType GetRoomEquipmentType(Room currentRoom, int equipmentListTypeId)
        {
            if (currentRoom == null)
                return null;

            var currentEquipmentLists = currentRoom.RoomEquipmentTypes;
            return currentEquipmentLists?.FirstOrDefault(ret => ret.EquipmentListTypeId == equipmentListTypeId);
        }

        /// <summary>
        /// Filters all cached categories down to this list type and materializes them as a list, so
        /// callers can both search it and list its names.
        /// </summary>
        private IList<EquipmentListCategory> GetEquipmentListCategories(int equipmentListTypeId)
        {
            return this.itemCache.Items<EquipmentListCategory>()
                .Where(elc => elc.EquipmentListTypeId == equipmentListTypeId)
                .ToList();
        }
    }
}
