/*
 * Declares one operation that takes a single Room and returns a bool.
 */
namespace Domain.Services.Rooms
{
	public interface IRoomReactivationService
	{
		bool ReactivateRoom(Room room);
	}
}
