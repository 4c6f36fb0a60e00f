/*
 * Supplier picker whose New creates a Supplier for the current project and edits it in a
 * SimpleSupplierDialog. If that dialog ends with result 1, the supplier becomes oNewItem and
 * OKButton is called, so the caller receives the new supplier as the selection.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

	public class SelectSupplierDialog : SearchableListSelectorDialog
	{
		[ClipperCallingConventionAttribute(new string[] { })]
		public override void New(params __Usual[] a)
		{
			SimpleSupplierDialog oSupplierWin;

			Supplier oSupplier = new Supplier(__Usual.op_Implicit(oProject));

			oSupplierWin = new SimpleSupplierDialog(this.Owner, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oSupplier), true);
			oSupplierWin.Caption = Language.GetLang("LANG_NEW");
			oSupplierWin.Load(oSupplier, true);
			oSupplierWin.Show(3);

			if (oSupplierWin.Result == (__Usual)1)
			{
				oNewItem = oSupplier;
				OKButton();
			}

		}

	}
