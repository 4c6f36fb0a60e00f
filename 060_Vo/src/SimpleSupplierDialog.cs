/*
 * Supplier detail form. OK saves the item and ends the dialog with result 1; Cancel ends it with 0
 * without saving. SelectSupplierDialog tests Result against 1.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;

	public class SimpleSupplierDialog : DBItemDetailWindow
	{
		/// <summary>
		/// The control that SupplierDetailWindow.FocusChange gives focus to.
		/// </summary>
		protected Vulcan.VO.Control oFirstControl;

		[ClipperCallingConventionAttribute(new string[] { })]
		public virtual __Usual Cancel(params __Usual[] a)
		{
			EndDialog(0);
			return __Usual._NIL;
		}

		[ClipperCallingConventionAttribute(new string[] { })]
		public virtual __Usual OK(params __Usual[] a)
		{
			Save();
			EndDialog(1);
			return __Usual._NIL;
		}

	}
