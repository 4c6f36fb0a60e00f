using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A Midafen document linked to a standard component (tdb_standard_component_file_map.component_id).</summary>
	public class TdbFileStandardComponent : TdbFileRecord
	{
		public TdbFileStandardComponent(int nId, DBItem oComponent, Project oProject) : base(nId, oComponent, oProject, "tdb_standard_component_file_map", "component_id")
		{
		}
	}
}
