/*
 * Single-units pane for agreements. Delete and Properties first read Locked from the level item
 * through IVarGet. If it is set, they show the locked-agreement box and stop. Otherwise they defer
 * to IndividualWindow.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;
using Usual = Vulcan.__Usual;

namespace galteNix
{
	public class AgreementIndividualWindow : IndividualWindow
	{
		public AgreementIndividualWindow(params Vulcan.__Usual[] args) : base(args) { }

		#region Delete
		[ClipperCallingConvention(new string[] { })]
		public override void Delete(params Usual[] a)
		{
			if (VulcanRTFuncs.Functions.IVarGet(this.oLevelItem, "Locked"))
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), (Window)this);
				return;
			}
			base.Delete();
		}
		#endregion
		#region Properties
		public override DBRecord Properties(DBRecord oItem)
		{
			if (VulcanRTFuncs.Functions.IVarGet(this.oLevelItem, "Locked"))
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), (Window)this);
				// Returns null while locked, as the base does when nothing is selected, so callers
				// see no edited record.
				return null;
			}
			return base.Properties(oItem);
		}
		#endregion
	}
}
