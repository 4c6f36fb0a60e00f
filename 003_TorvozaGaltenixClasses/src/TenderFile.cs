using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of a tender (tender_file, linked by tender_file_map.tender_id).</summary>
	public class TenderFile : FileRecord
	{
		public TenderFile(int nId, DBItem oTender, Project oProject) : base(nId, oTender, oProject, "tender_file", "tender_file_map", new __Array("tender_id"), new __Array(oTender.ID))
		{
		}
	}
}
