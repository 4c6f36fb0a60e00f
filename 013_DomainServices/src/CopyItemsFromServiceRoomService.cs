/*
 * Validates and performs the copying of equipment from one room to another for a given equipment
 * list type. The copy itself runs in the database function copy_equipment, with the room ids and
 * type id passed as named parameters.
 */
using System;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Languages;

namespace Domain.Services
{
    public class CopyItemsFromServiceRoomService : ICopyItemsFromServiceRoomService, ICopyItemsFromService
    {
        private readonly ISqlExecuter executer;

        public CopyItemsFromServiceRoomService(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public bool CanCopyItems(AbstractRoom fromRoom, AbstractRoom toRoom, int equipmentListTypeId, out string reason)
        {
            // Argument problems throw. Each room must be non-null and exactly of type Room
            // (GetType is compared, so a subclass is rejected too), and the type id must be
            // positive.
            fromRoom.ThrowIfNull(nameof(fromRoom));
            if (fromRoom.GetType() != typeof(Room))
            {
                throw new ArgumentException("The room to copy from is not a Room: " + fromRoom.GetType(), nameof(fromRoom));
            }

            toRoom.ThrowIfNull(nameof(toRoom));
            if (toRoom.GetType() != typeof(Room))
            {
                throw new ArgumentException("The room to copy to is not a Room: " + toRoom.GetType(), nameof(toRoom));
            }

            if (equipmentListTypeId <= 0)
            {
                throw new ArgumentException("EquipmentListType is invalid.", nameof(equipmentListTypeId));
            }

            // Copying a room onto itself is the one case reported as a plain false result with a
            // translated reason; on success reason is null.
            if (fromRoom.Id == toRoom.Id)
            {
                reason = Language.GetLang("LANG_CANT_COPY_TO_ITSELF");
                return false;
            }

            reason = null;
            return true;
        }


        public bool CopyItems(AbstractRoom fromRoom, AbstractRoom toRoom, int equipmentListTypeId)
        {
            // No checks run here, so the rooms and type id are validated only in CanCopyItems. The
            // returned bool comes straight from ExecuteNonQuery.
            return this.executer.ExecuteNonQuery(
                "SELECT copy_equipment(:fromRoomId, :toRoomId, :equipmentListTypeId)",
                new ParamDictionary
                    {
                        { "fromRoomId", fromRoom.Id }, 
                        { "toRoomId", toRoom.Id },
                        { "equipmentListTypeId", equipmentListTypeId }
                    });
        }

        public bool ContainsOccurrences(int roomTemplateId, int equipmentListTypeId)
        {
            throw new NotImplementedException("CopyItemsFromServiceRoomService does not implement this method");
        }
    }
}
