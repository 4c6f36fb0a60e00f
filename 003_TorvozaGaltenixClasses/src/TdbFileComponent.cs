using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A Midafen document linked to a component (tdb_component_file_map.component_id).</summary>
	public class TdbFileComponent : TdbFileRecord
	{
		public TdbFileComponent(int nId, DBItem oComponent, Project oProject) : base(nId, oComponent, oProject, "tdb_component_file_map", "component_id")
		{
		}
	}
}
