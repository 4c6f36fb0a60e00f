using System.Collections.Generic;

namespace Domain.Services.Rooms
{
	/// <summary>
	/// Contract for reading, copying and moving room levels and for pushing a gross-net factor down
	/// a level's subtree.
	/// </summary>
	public interface IRoomLevelService
	{
		RoomLevel Get(
			int id);

		/// <summary>
		/// Lets a caller check whether a level still holds rooms or sub-levels, for example before
		/// deleting it.
		/// </summary>
		bool HasRoomsOrChildrenLevels(
			RoomLevel level);

		bool HasChildrenLevels(
			RoomLevel level);
		
		/// <summary>
		/// Answers whether the source level's number already exists among the target level's
		/// children, so a copy or move does not duplicate it.
		/// </summary>
		bool ExistsRoomLevelNumberInRoomLevel(
			RoomLevel roomLevelSource,
			RoomLevel roomLevelTarget);

		/// <summary>
		/// Same check as above, but against the root levels of a project.
		/// </summary>
		bool ExistsRoomLevelNumberAsRootInProject(
			RoomLevel roomLevelSource,
			ProjectEntity projectTarget);

		/// <summary>
		/// Copies the source level under another level and returns an int result from the copy.
		/// </summary>
		int CopyRoomLevelIntoRoomLevel(RoomLevel roomLevelSource, RoomLevel roomLevelTarget);

		int CopyRoomLevelIntoProject(RoomLevel roomLevelSource, ProjectEntity projectTarget);

		bool MoveRoomLevelIntoRoomLevel(
			RoomLevel roomLevelSource,
			RoomLevel roomLevelTarget);

		/// <summary>
		/// Moves the source level so it becomes a root level of the target project.
		/// </summary>
		bool MoveRoomLevelIntoProject(
			RoomLevel roomLevelSource,
			ProjectEntity projectTarget);

		bool CanMoveRooms(IEnumerable<Room> rooms, RoomLevel roomLevel);

		/// <summary>
		/// Takes two level ids, so the caller can test ancestry, such as blocking a move of a level
		/// into its own subtree, without loading either level.
		/// </summary>
		bool IsRoomLevelParentOfOtherRoomLevel(int parentLevelId, int childLevelId);
		/// <summary>
		/// Returns strings rather than Room objects for the rooms under the given level.
		/// </summary>
		IList<string> GetRoomsBelowRoomLevel(int roomLevelId);

		/// <summary>
		/// Count number of child roomLevels and rooms from roomLevel and down.
		/// </summary>
		RoomLevelDescendantCountResult CountDescendants(int roomLevelId);

		/// <summary>
		/// Update all RoomLevels with 'roomLevelId' and all descendants to 'grossNetFactor'
		/// </summary>
		/// <param name="roomLevelId">RoomLevel id</param>
		/// <param name="grossNetFactor">Gross net factor</param>
		/// <returns>True if save is successfull, otherwise false</returns>
		bool UpdateAllDescendantRoomLevels(int roomLevelId, double grossNetFactor);

		/// <summary>
		/// Update all RoomLevels with 'roomLevelId' and all descendants with no grossNetFactor to 'grossNetFactor'
		/// </summary>
		/// <param name="roomLevelId">RoomLevel id</param>
		/// <param name="grossNetFactor">Gross net factor</param>
		/// <returns>True if save is successfull, otherwise false</returns>
		bool UpdateDescendantRoomLevelsWithNoGrossNetFactor(int roomLevelId, double grossNetFactor);
	}
}
