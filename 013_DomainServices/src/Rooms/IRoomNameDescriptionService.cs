/*
 * Declares a single boolean-returning operation for persisting a RoomNameDescription.
 */
namespace Domain.Services.Rooms
{
	public interface IRoomNameDescriptionService
	{
		bool CreateRoomNameDescription(RoomNameDescription itemToPersist);
	}
}
