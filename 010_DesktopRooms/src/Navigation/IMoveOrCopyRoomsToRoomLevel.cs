using System.Collections.Generic;
using Domain;

namespace Desktop.Rooms.Navigation
{
	/// <summary>
	/// When either method returns true, the caller must reload the room list.
	/// </summary>
	public interface IMoveOrCopyRoomsToRoomLevel
	{
		/// <summary>
		/// Returns a boolean telling if load is required
		/// </summary>
		bool MoveRoomsToRoomLevel(IList<Room> rooms, RoomLevel newRoomLevel);
		/// <summary>
		/// Returns a boolean telling if load is required
		/// </summary>
		bool CopyRoomsToRoomLevel(IList<Room> rooms, RoomLevel newRoomLevel);
	}
}
