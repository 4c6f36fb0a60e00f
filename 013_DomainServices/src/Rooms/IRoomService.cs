/*
 * Declares Room lookup by id, RDS status reload, and copying or moving rooms, given by id or
 * object, into a room level.
 */
using System.Collections.Generic;

namespace Domain.Services.Rooms
{
	public interface IRoomService
	{
		Room Get(
			int roomId );

		Room Get(
			int roomId,
			bool useMapperDefaultFilter );

		string ReloadRDSStatus(Room room);

		/// <summary>
		/// Copy overloads that take ids return ids, the Room-based one returns Rooms, and the
		/// single-id one returns one int.
		/// </summary>
		IEnumerable<int> Copy(
			IEnumerable<int> fromRoomIds,
			int toRoomLevelId,
			bool mark,
			string reason,
			bool keepRunNo);

		IEnumerable<int> Copy(
			IEnumerable<int> fromRoomIds,
			int toRoomLevelId,
			bool mark,
			string reason);

		IEnumerable<int> Copy(
			IEnumerable<int> fromRoomIds,
			int toRoomLevelId,
			int count);

		IEnumerable<Room> Copy(
			IEnumerable<Room> fromRooms,
			RoomLevel toRoomLevel,
			int count);

		int Copy(
			int fromRoomId,
			int toRoomLevelId);

		bool Move(IEnumerable<int> fromRoomIds, int toRoomLevelId);
	}
}
