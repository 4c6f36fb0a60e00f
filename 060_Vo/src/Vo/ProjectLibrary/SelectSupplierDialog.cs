#region Using Directives

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using VulcanRTFuncs;
#endregion

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Supplier selector whose New creates a supplier in a modal dialog and, if it is confirmed,
	/// returns it as the selection.
	/// </summary>
	public class SelectSupplierDialog : SearchableListSelectorDialog
	{
		/// <summary>
		/// VO's Init (owner, project): the suppliers' name column and their id (hidden, width 0), which
		/// GetSelectedId and the callers' GetSelectedValues(#SUPPLIER_ID) read; the callers fill it from
		/// their supplier query.
		/// </summary>
		public SelectSupplierDialog(params Vulcan.__Usual[] args) : base(args)
		{
			Caption = Languages.Language.GetLang("LANG_SUPPLIER");
			symIdCol = new __Symbol("SUPPLIER_ID");
			ListViewColumFields = new __Array(new __Usual[] { "name", "supplier_id" });
			ListViewColumNames = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_NAME"), "" });
			ListViewColumWidth = new __Array(new __Usual[] { 30, 0 });
		}

        [ClipperCallingConvention()]
        public override void New(params __Usual[] args)
        {
            // New()
            Torvoza.Galtenix.Classes.Supplier oItem = new Torvoza.Galtenix.Classes.Supplier(__Usual.op_Implicit(oProject));
            SimpleSupplierDialog oDialog = new SimpleSupplierDialog(Owner, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oItem), (__Usual)true);
            oDialog.Caption = (__Usual)Languages.Language.GetLang("LANG_NEW");
            oDialog.Load(oItem, true);
            oDialog.Show((__Usual)3);
            // A result of 1 means the dialog was confirmed with OK. Setting oNewItem first makes
            // the GetSelected methods return the new supplier when OKButton closes this dialog.
            if (oDialog.Result == (__Usual)1)
            {
                oNewItem = oItem;
                OKButton();
            }
        }


    }

}
