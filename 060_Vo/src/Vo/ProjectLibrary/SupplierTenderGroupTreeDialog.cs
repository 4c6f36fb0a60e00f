/*
 * Tender group picker for suppliers. The OK button is enabled only when the newly chosen tree item
 * is a tender group of type 2, which is then kept in oTGI.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class SupplierTenderGroupTreeDialog : TenderGroupTreeDialog
	{
		public SupplierTenderGroupTreeDialog(params Vulcan.__Usual[] args) : base(args) { }

		public override void LevelItemChanged(LevelItem oLVI, TreeViewItem oOldTVI, TreeViewItem oNewTVI)
		{
			// When the tree view has style 256, the button state and oTGI are left untouched.
			if (!oTreeWindow.TreeView.HasStyle(256))
			{
				if (VulcanRTFuncs.Functions.IsInstanceOf((object)oLVI, "TENDERGROUP"))
				{
					var oTG = (TenderGroup)(object)oLVI;
					if (oTG.Type == 2)
					{
						oOkButton.Enable();
						oTGI = oTG;
					}
					else
					{
						oOkButton.Disable();
					}
				}
				else
				{
					oOkButton.Disable();
				}
			}
			return;
		}
	}
}
