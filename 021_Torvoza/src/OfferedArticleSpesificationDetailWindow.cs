/*
 * Sizes an offered article specification detail view. After each resize it sets the owner's pane 1
 * to the current width of the owner's canvas, with its height fixed at 170.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Infrastructure;
using RTFuncs = VulcanRTFuncs.Functions;
using OfferedArticleDetailBaseWindow = Torvoza.Galtenix.OfferedArticleDetailBaseWindow;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class OfferedArticleSpesificationDetailWindow : OfferedArticleDetailBaseWindow
{
	public OfferedArticleSpesificationDetailWindow(params Vulcan.__Usual[] args) : base(args) { }

	[ClipperCallingConvention(new string[] { "oRE" })]
	public override __Usual Resize(params __Usual[] a)
	{
		__Usual iv_Return;
		__Usual oRE = __Usual._NIL;
		if (a != null && a.Length > 0)
		{
			oRE = a[0];
		}
		// The base layout runs before the pane is resized, so the pane keeps tracking the canvas
		// width on every resize.
		base.Resize(oRE);
		__Usual nWidth = RTFuncs.IVarGet(__Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "Width");
		RTFuncs.Send(this.Owner, "SetPaneSize", new Dimension(nWidth, 170), 1);
		iv_Return = __Usual._NIL;
		return iv_Return;
	}
}
