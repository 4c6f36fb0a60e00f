/*
 * Loads a room together with its status attribute for one equipment list, saves rooms or room
 * templates through the matching persister, and lists the copy options offered for rooms.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.ORM;
using SYVARO.Finishes.Copy;
using Infrastructure.Extensions;

namespace SYVARO.Finishes
{
    public class Rooms :IRooms
    {
        public AbstractRoom GetById(int roomId, int equipmentListId)
        {
            // Picks the Room property whose StringId is equipment_status_ plus the list id, so
            // list 7 gives equipment_status_7; First throws if no such property exists.
            var roomStatusProperty =
            Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>().GetAllDbProperties().First(
                p => p.StringId == @"equipment_status_{0}".FormatWith(equipmentListId));

            return new DbItemMapperBuilder<Room>().
                WithAttributes(new[] {roomStatusProperty}).GetItem(roomId);
        }

        public void Save(AbstractRoom room)
        {
            // Each room is saved by a persister typed to its concrete class; any type other than
            // RoomTemplate or Room throws ArgumentException.
            if (room is RoomTemplate)
                new DbItemPersister<RoomTemplate>(null).Save((RoomTemplate) room);
            else if (room is Room)
                new DbItemPersister<Room>(null).Save((Room) room);
            else
            {
                throw new System.ArgumentException("Unknown room type in save! " + room);
            }
        }

        public IEnumerable<CopyTypes> CopyOptions()
        {
            return new List<CopyTypes>
            {
                CopyTypes.CopyItemsFromRoom,
                CopyTypes.CopyItemsToRooms
            };
        }
    }
}
