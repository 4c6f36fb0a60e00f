/*
 * Declares a lookup of room templates that have an item list.
 */
using Domain;
using System.Collections.Generic;

namespace SYVARO.Finishes.SelectRoomTemplate
{
    public interface IRoomTemplatesWithItemList
    {
        IEnumerable<RoomTemplate> GetAllWithItemList(int equipmentListTypeId);
    }
}
