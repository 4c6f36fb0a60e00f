/*
 * Validates and runs a copy of equipment, for one equipment list type, from a Room or RoomTemplate
 * into a single RoomTemplate. CanCopyItems throws for a null or wrongly typed argument or a
 * non-positive list type id. For a self-copy it returns false with a localized reason. CopyItems
 * and ContainsOccurrences each run one SQL statement through the shared executer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain.Services
{
    public class CopyItemsFromServiceRoomTemplateService : ICopyItemsFromServiceRoomTemplateService, ICopyItemsFromService
    {
        private readonly ISqlExecuter executer;

        public CopyItemsFromServiceRoomTemplateService(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public bool CanCopyItems(AbstractRoom fromRoom, AbstractRoom toRoom, int equipmentListTypeId, out string reason)
        {
            fromRoom.ThrowIfNull("fromRoom");
            // GetType compares exact types, so subclasses of Room or RoomTemplate are rejected as
            // well.
            if (fromRoom.GetType() != typeof(Room) && fromRoom.GetType() != typeof(RoomTemplate))
            {
                throw new ArgumentException("The room to copy from is neither a Room nore a RoomTemplate: " + fromRoom.GetType(), "fromRoom");
            }
            toRoom.ThrowIfNull("toRoom");
            if (toRoom.GetType() != typeof(RoomTemplate))
            {
                throw new ArgumentException("The room to copy to is not a RoomTemplate: " + toRoom.GetType(), "toRoom");
            }
            if (equipmentListTypeId <= 0)
            {
                throw new ArgumentException("EquipmentListType is invalid.", "equipmentListTypeId");
            }
            // Only ids are compared, so a Room and a RoomTemplate with the same id also count as a
            // self-copy here.
            if (fromRoom.Id == toRoom.Id)
            {
                reason = Languages.Language.GetLang("LANG_CANT_COPY_TO_ITSELF");
                return false;
            }
            reason = null;
            return true;
        }

        public bool CopyItems(AbstractRoom fromRoom, AbstractRoom toRoom, int equipmentListTypeId)
        {
            // The copying itself is done by the database function copy_equipment, and the result
            // is whatever ExecuteNonQuery reports.
            return executer.ExecuteNonQuery("SELECT copy_equipment(:fromRoomId, :toRoomId, :equipmentListTypeId)",
                                new ParamDictionary {{"fromRoomId", fromRoom.Id},
                                    {"toRoomId", toRoom.Id},
                                    {"equipmentListTypeId", equipmentListTypeId}
                                    });
        }

        public bool ContainsOccurrences(int roomTemplateId, int equipmentListTypeId)
        {
            // A null count becomes 0 through GetValueOrDefault. The result is true only when at
            // least one quantity row exists for this template and list type.
            return executer.Query("SELECT count(*) FROM article_std_room_quantity WHERE equipment_list_type_id = :equipmentListTypeId AND room_id = :roomTemplateId")
                .Arg("equipmentListTypeId", equipmentListTypeId)
                .Arg("roomTemplateId", roomTemplateId).ExecuteScalar<int?>().GetValueOrDefault() > 0;
        }
    }
}
