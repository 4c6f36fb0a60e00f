/*
 * Supplier detail page used inside the tab window. Whenever the page gains focus, it passes the
 * focus on to oFirstControl.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;


	public class SupplierDetailWindow : SimpleSupplierDialog
	{
		[ClipperCallingConventionAttribute(new string[] { "oFCE" })]
		public override __Usual FocusChange(params __Usual[] a)
		{
			__Usual oFCE;

			oFCE = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

			// GotFocus is read by name from the focus event.
			if ((bool)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oFCE), "GotFocus"))
			{
				oFirstControl.SetFocus();
			}

			return __Usual._NIL;
		}

	}
