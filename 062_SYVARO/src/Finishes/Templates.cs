/*
 * Serves room templates through the rooms interface, with loading by id, saving and the copy
 * operations that apply to templates.
 */
using System.Collections.Generic;
using Domain;
using Torvoza.Galtenix.ORM;
using Infrastructure.ORM;
using SYVARO.Finishes.Copy;

namespace SYVARO.Finishes
{
    public class Templates : IRooms
    {
        public AbstractRoom GetById(int roomId, int equipmentListId)
        {
            // The equipment list id is ignored; templates are looked up by id alone.
            return new DbItemMapperBuilder<RoomTemplate>().GetItem(roomId);
        }

        public void Save(AbstractRoom room)
        {
            // Accepts only RoomTemplate instances; any other room type makes the cast throw.
            new DbItemPersister<RoomTemplate>().Save((RoomTemplate)room);
        }

        public IEnumerable<CopyTypes> CopyOptions()
        {
            return new List<CopyTypes>
            {
                CopyTypes.CopyItemsFromRoomTemplate,
                CopyTypes.CopyItemsToRoomTemplates,
                CopyTypes.CopyItemsFromRoomToRoomTemplate,
            };
        }
    }
}
