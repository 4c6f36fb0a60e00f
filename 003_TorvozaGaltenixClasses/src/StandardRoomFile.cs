using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of a room template (standard_room_file, linked by standard_room_file_map.room_id).</summary>
	public class StandardRoomFile : FileRecord
	{
		public StandardRoomFile(int nId, DBItem oRoom, Project oProject) : base(nId, oRoom, oProject, "standard_room_file", "standard_room_file_map", new __Array("room_id"), new __Array(oRoom.ID))
		{
		}
	}
}
