/*
 * Provides a dialog whose combo box lists classification root concepts. Picking an entry rebuilds
 * the owner tree window from that concept's guid, and each resize sends the owner a pane size of
 * canvas width by 24.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Ifd;
using static VulcanRTFuncs.Functions;


namespace ProjectLibrary
{
	public class IFDChooseClassificationRootWindow : DialogWindow
	{
	protected ComboBox oRootsCB;
	protected IFDChooseTreeWindow oOwnerTreeWindow;
	public virtual IfdConcept CurrentRootConcept
	{
		get
		{
			// Yields null when there is no combo box or it has no value; otherwise the value is
			// cast to IfdConcept.
			return (Empty(oRootsCB) || Empty(((Control) oRootsCB).Value) ? null : (IfdConcept) __Usual.ToObject(((Control) oRootsCB).Value));
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
	public override __Usual ListBoxSelect(params __Usual[] aArgs)
	{
		__Usual oControlEvent = (aArgs != null && aArgs.Length > 0) ? aArgs[0] : default(__Usual);
		// The control comes from the event's Control ivar; a NIL event gives a null control, which
		// never matches oRootsCB.
		__Usual uControl = (oControlEvent == (__Usual) (object) null) ? (__Usual) (object) null : IVarGet(__Usual.ToObject(oControlEvent), "Control");
		Control oCBox = (Control) __Usual.ToObject(uControl);
		// The base handler runs before the tree is rebuilt.
		base.ListBoxSelect(oControlEvent);
		if (((object) oCBox == (object) oRootsCB) && !Empty(((Control) oRootsCB).Value))
		{
			IfdConcept oRootConcept = (IfdConcept) __Usual.ToObject(((Control) oRootsCB).Value);
			oOwnerTreeWindow.RebuildTree(oRootConcept.guid);
		}
		return __Usual._NIL;
	}
		
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oRE" })]
    public override __Usual Resize(params __Usual[] aArgs) {
		__Usual oRE = (aArgs != null && aArgs.Length > 0) ? aArgs[0] : default(__Usual);
		base.Resize(oRE);
		// The pane width follows the owner's CanvasArea width, the height is fixed at 24, and 1 is
		// passed as the second argument.
		__InternalSend(Owner, "SetPaneSize", new __Usual[] {
							new Vulcan.VO.Dimension(
							IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(Owner), "CanvasArea")), "Width"),
							(__Usual) 24), (__Usual) 1 });
		return __Usual._NIL;
	}
}
}
