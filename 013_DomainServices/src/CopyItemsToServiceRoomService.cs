/*
 * Validates and runs a copy of equipment, for one list type, from a Room into one or more Rooms.
 * CanCopyItems throws for a null, non-Room or empty argument and for a non-positive list type id.
 * It returns false with a localized reason when any target has the source's id. CopyItems runs no
 * checks of its own and calls copy_equipment once per target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain.Services
{
    public class CopyItemsToServiceRoomService : ICopyItemsToServiceRoomService, ICopyItemsToService
    {
        private readonly ISqlExecuter executer;

        public CopyItemsToServiceRoomService(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public bool CanCopyItems(AbstractRoom fromRoom, IEnumerable<AbstractRoom> toRooms, int equipmentListTypeId, out string reason)
        {
            fromRoom.ThrowIfNull("fromRoom");
            if (fromRoom.GetType() != typeof(Room))
            {
                throw new ArgumentException("The room to copy from is not a Room: " + fromRoom.GetType(), "fromRoom");
            }
            toRooms.ThrowIfNull("toRooms");
            // The targets are materialized once, so every check below works on the same list.
            var rooms = toRooms.ToList();
            if (!rooms.Any())
            {
                throw new ArgumentException("The list of rooms to copy to is empty.", "toRooms");
            }
            // The exception reports the type of the first target that is not exactly a Room.
            var invalidToRoom = rooms.FirstOrDefault(r => r.GetType() != typeof(Room));
            if (invalidToRoom != null)
            {
                throw new ArgumentException("One or more rooms to copy to are not Room: " + invalidToRoom.GetType(), "toRooms");
            }
            if (equipmentListTypeId <= 0)
            {
                throw new ArgumentException("EquipmentListType is invalid.", "equipmentListTypeId");
            }
            // One target with the source id blocks the whole copy, not just that target.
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
            // Each target runs as a separate statement. The loop returns false at the first
            // failure, so earlier targets have already been processed and later ones are never
            // attempted.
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
            throw new NotImplementedException("CopyItemsToRooms does not implement this method");
        }
    }
}
