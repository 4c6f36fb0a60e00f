using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of a room level (room_function_structure_file, linked by room_function_structure_file_map.level_id).</summary>
	public class RoomLevelFile : FileRecord
	{
		public RoomLevelFile(int nId, DBItem oLevel, Project oProject) : base(nId, oLevel, oProject, "room_function_structure_file", "room_function_structure_file_map", new __Array("level_id"), new __Array(oLevel.ID))
		{
		}
	}
}
