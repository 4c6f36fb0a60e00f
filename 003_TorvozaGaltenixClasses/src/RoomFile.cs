using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of a room (room_file, linked by room_file_map.room_id).</summary>
	public class RoomFile : FileRecord
	{
		public RoomFile(int nId, DBItem oRoom, Project oProject) : base(nId, oRoom, oProject, "room_file", "room_file_map", new __Array("room_id"), new __Array(oRoom.ID))
		{
		}
	}
}
