/*
 * Filters a system tree window by text typed into a search edit. SetFilter passes the edit's
 * current text to the tree window, and Search does nothing but call SetFilter. ClearFilter empties
 * the edit and sets the tree's filter to an empty string. Resize sizes the owner's pane 1 from the
 * owner's canvas area.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using TdbSystemTreeWindow = CsProjectLibrary.TdbSystemTreeWindow;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbBuildingFilterWindow : DialogWindow
{
	public TdbBuildingFilterWindow(params Vulcan.__Usual[] args) : base(args) { }

	protected TdbSystemTreeWindow oTreeWindow;
	protected Vo.ProjectLibrary.SearchSingleLineEdit oSLE;

	[ClipperCallingConvention(new string[] { })]
	public virtual void ClearFilter(params __Usual[] args)
	{
		((TextControl)oSLE).CurrentText = "";
		oTreeWindow.SetFilter("");
	}

	[ClipperCallingConvention(new string[] { "oRE" })]
	public override __Usual Resize(params __Usual[] args)
	{
		__Usual oRE = default(__Usual);
		__Usual uRet;

		if (args != null && args.Length > 0)
		{
			oRE = args[0];
		}

		base.Resize(oRE);

		__Usual oCanvasArea = Functions.IVarGet(__Usual.ToObject(Owner), "CanvasArea");
		// Pane 1 gets the owner's canvas width plus 20 and its height minus 35, so a 400 x 300
		// canvas gives a 420 x 265 pane.
		__Usual oWidth = Functions.IVarGet(__Usual.ToObject(oCanvasArea), "Width") + 20;
		__Usual oHeight = Functions.IVarGet(__Usual.ToObject(oCanvasArea), "Height") - 35;

		Functions.Send(Owner, "SetPaneSize", new Dimension(oWidth, oHeight), 1);

		uRet = __Usual._NIL;
		return uRet;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void Search(params __Usual[] args)
	{
		SetFilter();
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void SetFilter(params __Usual[] args)
	{
		oTreeWindow.SetFilter((string)((TextControl)oSLE).CurrentText);
	}
}
