using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A Midafen document linked to a system (tdb_system_file_map.system_id).</summary>
	public class TdbSystemFile : TdbFileRecord
	{
		public TdbSystemFile(int nId, DBItem oSystem, Project oProject) : base(nId, oSystem, oProject, "tdb_system_file_map", "system_id")
		{
		}
	}
}
