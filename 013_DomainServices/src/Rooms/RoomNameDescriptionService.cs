/*
 * Saves a RoomNameDescription by passing it to the injected persister and returning the
 * persister's Save result unchanged.
 */
using Infrastructure.ORM.Persistence;

namespace Domain.Services.Rooms
{
    public class RoomNameDescriptionService : IRoomNameDescriptionService
    {
        private readonly IDbItemPersister<RoomNameDescription> persister;

        public RoomNameDescriptionService(IDbItemPersister<RoomNameDescription> persister)
        {
            this.persister = persister;
        }

        public bool CreateRoomNameDescription(RoomNameDescription itemToPersist)
        {
            return persister.Save(itemToPersist);
        }
    }
}
