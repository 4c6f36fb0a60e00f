using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of an agreement (agreement_file, linked by agreement_file_map.agreement_id).</summary>
	public class AgreementFile : FileRecord
	{
		public AgreementFile(int nId, DBItem oAgreement, Project oProject) : base(nId, oAgreement, oProject, "agreement_file", "agreement_file_map", new __Array("agreement_id"), new __Array(oAgreement.ID))
		{
		}
	}
}
