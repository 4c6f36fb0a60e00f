/*
 * Saves a RoomDrawingName through the injected persister and returns the persister's success flag.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Domain.Services.Rooms
{
    public class RoomDrawingNameService : IRoomDrawingNameService
    {
        private readonly IDbItemPersister<RoomDrawingName> persister;

        public RoomDrawingNameService(IDbItemPersister<RoomDrawingName> persister)
        {
            // A mapper is constructed here and not kept; only its construction runs.
            new RoomDrawingNameMapper();
            this.persister = persister;
        }
        public bool CreateRoomDrawingName(RoomDrawingName itemToPersist)
        {
            return persister.Save(itemToPersist);
        }
    }
}
