/*
 * Modal dialog for picking one field cache from a field tree. Each selection either stores the
 * chosen FieldCache and enables OK, or clears it and disables OK when the item is empty or not a
 * field cache. ChooseField1 confirms only while a field is held; OK closes with 1, and Cancel
 * closes with 0 after clearing the selection.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 	public class DynamicFieldTreeSelectorDialog : ResizableDialog
	{
		protected FieldTreeWindow oFieldTreeWindow;
		protected FieldCache oSelectedFieldCache;
		protected OKCancelButtonDrawer oButtonDrawer;
		public override void Cancel(params __Usual[] args)
		{
			// Clearing first makes SelectedFieldCache return null after a cancel instead of the
			// last highlighted field.
			oSelectedFieldCache = null;
			this.EndDialog((__Usual)0);
		}
		public override __Usual TreeViewSelectionChanged(params __Usual[] args)
		{
			__Usual retval;
			__Usual oE = default;
			if (args != null && args.Length > 0)
			{
				oE = args[0];
			}
			base.TreeViewSelectionChanged(new __Usual[] {oE});
			TreeViewItem oItem;
			oItem = oFieldTreeWindow.GetSelectedItem();
			if (!(Functions.Empty(__Usual.op_Implicit((object)oItem))) ? Functions.IsInstanceOfUsual(oItem.Value, "FIELDCACHE") : false)
			{
				oSelectedFieldCache = (FieldCache)__Usual.ToObject(oItem.Value);
				oButtonDrawer.EnableOKButton();
			}
			else
			{
				oSelectedFieldCache = null;
				oButtonDrawer.DisableOKButton();
			}
			retval = __Usual._NIL;
			return retval;
		}
		public override void ChooseField1(params __Usual[] args)
		{
			if (!(Functions.Empty(__Usual.op_Implicit((object)oSelectedFieldCache))))
			{
				this.OK();
			}
		}
		public override void OK(params __Usual[] args)
		{
			this.EndDialog((__Usual)1);
		}
		public override FieldCache SelectedFieldCache
		{
			get
			{
				FieldCache retval;
				retval = oSelectedFieldCache;
				return retval;
			}
		}

	}
}
