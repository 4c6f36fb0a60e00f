using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of the project (project_file, linked by project_file_map.project_id, the project number).</summary>
	public class ProjectFile : FileRecord
	{
		public ProjectFile(int nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject, "project_file", "project_file_map", new __Array("project_id"), new __Array(oProject.Number))
		{
		}
	}
}
