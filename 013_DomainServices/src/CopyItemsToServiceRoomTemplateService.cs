/*
 * Validates and runs a copy of equipment, for one list type, from a RoomTemplate into one or more
 * RoomTemplates, and checks whether targets already hold equipment of that type. CanCopyItems
 * throws for a null, wrongly typed or empty argument and for a non-positive list type id. For a
 * self-copy it returns false with a localized reason. CopyItems calls copy_equipment once per
 * target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain.Services
{
    public class CopyItemsToServiceRoomTemplateService : ICopyItemsToServiceRoomTemplateService, ICopyItemsToService
    {
        private readonly ISqlExecuter executer;

        public CopyItemsToServiceRoomTemplateService(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public bool CanCopyItems(AbstractRoom fromRoom, IEnumerable<AbstractRoom> toRooms, int equipmentListTypeId, out string reason)
        {
            fromRoom.ThrowIfNull("fromRoom");
            // Only an exact RoomTemplate is accepted as the source; a Room or any subclass throws.
            if (fromRoom.GetType() != typeof(RoomTemplate))
            {
                throw new ArgumentException("The room to copy from is not a RoomTemplate: " + fromRoom.GetType(), "fromRoom");
            }

            toRooms.ThrowIfNull("toRooms");
            var rooms = toRooms.ToList();
            if (!rooms.Any())
            {
                throw new ArgumentException("The list of room templates to copy to is empty.", "toRooms");
            }
            // Every target must be exactly a RoomTemplate, and the message names the first one
            // that is not.
            var invalidToRoom = rooms.FirstOrDefault(r => r.GetType() != typeof(RoomTemplate));
            if (invalidToRoom != null)
            {
                throw new ArgumentException("One or more rooms to copy to are not RoomTemplate: " + invalidToRoom.GetType(), "toRooms");
            }
            if (equipmentListTypeId <= 0)
            {
                throw new ArgumentException("EquipmentListType is invalid.", "equipmentListTypeId");
            }
            // If any target shares the source id, the whole request is refused, even when the
            // other targets are valid.
            if (rooms.Any(toRoom => toRoom.Id == fromRoom.Id))
            {
                reason = Languages.Language.GetLang("LANG_CANT_COPY_TO_ITSELF");
                return false;
            }
            reason = null;
            return true;
        }

        public bool CopyItems(AbstractRoom fromRoom, IEnumerable<AbstractRoom> toRooms, int equipmentListTypeId)
        {
            // Targets are copied one statement at a time. The first failure returns false, leaving
            // earlier targets already processed and skipping the rest.
            foreach (var toRoom in toRooms)
            {
                var res = executer.ExecuteNonQuery("SELECT copy_equipment(:fromRoomId, :toRoomId, :equipmentListTypeId)",
                                                new ParamDictionary
                                                {
                                                    {"fromRoomId", fromRoom.Id},
                                                    {"toRoomId", toRoom.Id},
                                                    {"equipmentListTypeId", equipmentListTypeId}
                                                });
                if (!res)
                {
                    return false;
                }
            }
            return true;
        }

        public bool ContainsOccurrences(IEnumerable<RoomTemplate> roomTemplates, int equipmentListTypeId)
        {
            // The template ids are joined into the IN list; for example, templates 3 and 7 give
            // "3, 7".
            var ids = string.Join(", ", roomTemplates.Select(x => x.Id));
            // A single count covers all the listed templates, so the result is true if any one of
            // them has at least one quantity row for the list type.
            return executer.Query("SELECT count(*) FROM article_std_room_quantity WHERE equipment_list_type_id = :equipmentListTypeId AND room_id IN (" + ids + ")")
                .Arg("equipmentListTypeId", equipmentListTypeId)
                .ExecuteScalar<int?>().GetValueOrDefault() > 0;
        }
    }
}
