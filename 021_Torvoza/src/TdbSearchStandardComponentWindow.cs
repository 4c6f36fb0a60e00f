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
	public TdbSearchStandardComponentWindow(params Vulcan.__Usual[] args) : base(args) { }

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
