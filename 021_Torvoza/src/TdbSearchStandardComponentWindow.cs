using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;

/// <summary>
/// Dialog that holds the standard component search text and the row limit.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbSearchStandardComponentWindow : DialogWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as TdbNavigateStandardComponentWindow makes its search pane (pane 1, which
	/// Resize keeps 85 high): the search text (SearchQuery) and the row limit (MaxRows; 0 or empty: no limit) from
	/// the top, and the Search button beside them, which reaches the owner's Search.
	/// </summary>
	public TdbSearchStandardComponentWindow(params Vulcan.__Usual[] args) : base(args)
	{
		Vo.ProjectLibrary.DynamicGUIDrawer oDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer();
		oSearchQueryGE = new Vo.ProjectLibrary.GUIElementText();
		oDrawer.Add(Languages.Language.GetLang("LANG_SEARCH"), oSearchQueryGE);
		oMaxRowsGE = new Vo.ProjectLibrary.GUIElementNumeric(5, 0);
		oDrawer.Add(Languages.Language.GetLang("LANG_COUNT"), oMaxRowsGE);
		BoundingBox oBB = oDrawer.Draw(this, new Point(5, Functions.IVarGet(__Usual.ToObject(CanvasArea), "Top") - 5));
		PushButton oSearchButton = new PushButton(this, -1, new Point(oBB.Right + 10, oBB.Bottom), new Dimension(80, 20), "", 65537);
		oSearchButton.HyperLabel = new HyperLabel(new __Symbol("SEARCH"), Languages.Language.GetLang("LANG_SEARCH"));
	}

	protected Vo.ProjectLibrary.GUIElementText oSearchQueryGE;
	protected Vo.ProjectLibrary.GUIElementNumeric oMaxRowsGE;

	public virtual int MaxRows
	{
		get
		{
			// The numeric value is truncated to int.
			return (int)oMaxRowsGE.Value;
		}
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
		__Usual oWidth = Functions.IVarGet(__Usual.ToObject(oCanvasArea), "Width");

		// The pane height is fixed at 85 and only the width follows the canvas.
		Functions.Send(Owner, "SetPaneSize", new Dimension(oWidth, 85), 1);

		uRet = __Usual._NIL;
		return uRet;
	}

	public virtual string SearchQuery
	{
		get
		{
			return (string)((Vo.ProjectLibrary.GUIElementAbstractText)oSearchQueryGE).Value;
		}
	}
}
