/*
 * Maps RoomOrDeletedRoom using GenericRoomMapper unchanged, with no default filter override.
 */
namespace Domain
{
    using Infrastructure.ORM;

    public class RoomOrDeletedRoomMapper : GenericRoomMapper<RoomOrDeletedRoom>
    {
    }
}
