/*
 * Asks how a rule should be run. RunOver and RunUnder both end the dialog with result 1, and only
 * RunOver sets lReverse, which callers read afterwards. Dispatch intercepts a Cancel command and
 * sends a close message to the window instead of passing the event on, returning 1 for it.
 */
using System;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

public class RuleRunDialog : DialogWindow {
	public RuleRunDialog(params Vulcan.__Usual[] args) : base(args) { }
	public Boolean lReverse;
	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override unsafe __Usual Dispatch(params __Usual[] a) {
		const UInt32 WM_COMMAND = 273;
		const Int32 IDCANCEL = 2;
		const UInt32 WM_CLOSE = 16;
		__Usual oEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
		oEvent = a[0];
		}
		__Usual v;
		if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == WM_COMMAND
			&& VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == IDCANCEL) {
			// cancel closes the dialog
			VulcanVOWin32APILibrary.Functions.SendMessage(hWnd, WM_CLOSE, 0u, 0);
			v = 1;
		} else {
			v = base.Dispatch(oEvent);
		}
		return v;
	}
	[ClipperCallingConvention(new string[] { })]
	public override void RunOver(params __Usual[] a) {
		this.lReverse = true;
		this.EndDialog(1);
	}
	[ClipperCallingConvention(new string[] { })]
	public override void RunUnder(params __Usual[] a) {
		this.EndDialog(1);
	}
}
