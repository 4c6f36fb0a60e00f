using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of a tender group (tendergroup_file, linked by tendergroup_file_map.tendergroup_id).</summary>
	public class TenderGroupFile : FileRecord
	{
		public TenderGroupFile(int nId, DBItem oTenderGroup, Project oProject) : base(nId, oTenderGroup, oProject, "tendergroup_file", "tendergroup_file_map", new __Array("tendergroup_id"), new __Array(oTenderGroup.ID))
		{
		}
	}
}
