using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using ExistingEquipmentDetailDialog = Torvoza.Galtenix.ExistingEquipmentDetailDialog;

namespace Vo
{
	/// <summary>
	/// This Window is used to display tabs.
	/// </summary>
	public class ExistingArticleSpesificationWindow : DynamicTabWindow
	{
		/// <summary>
		/// (oOwner, oProject, oListWindow, oDetailDialog), as ExistingArticleSpesificationWindowWrapper makes it: the
		/// dynamic tab window, and the existing equipment detail page Close reloads the spec status of.
		/// </summary>
		public ExistingArticleSpesificationWindow(params Vulcan.__Usual[] args) : base(args)
		{
			oExistingEquipmentDetailDialog = __Usual.ToObject(args[3]) as ExistingEquipmentDetailDialog;
		}

		protected ExistingEquipmentDetailDialog oExistingEquipmentDetailDialog;

		public override __Usual Close(params __Usual[] args)
		{
			__Usual retVal = __Usual._NIL;
			__Usual oEvent = __Usual._NIL;
			if (args != null && args.Length > 0)
			{
				oEvent = args[0];
			}

			// Before closing, the detail dialog, if present, has its spec status loaded with
			// false.
			if (Functions.Empty(__Usual.op_Implicit((object)oExistingEquipmentDetailDialog)) == false) {
				oExistingEquipmentDetailDialog.LoadExistingArticleSpecStatus(false);
			}
			retVal = base.Close(oEvent);
			return retVal;
		}

		public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst, bool lForceReload)
		{
			bool lIsLoaded = base.Load(oItem, lSavingFirst, lForceReload);
			// Set after base.Load returns, so every load leaves element marking on whatever the
			// base did.
			oTabDialog.MarkElements = true;
			return lIsLoaded;
		}
	}
}
