/*
 * Shows a tab page with a two-line heading: a localized title and a header built from the loaded
 * record. DrawControls creates the heading control and computes DrawSize. Load only sets the text,
 * so it needs DrawControls to have run first.
 */
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class HeadingSubWindow : TabDialogPage
{
	public HeadingSubWindow(params Vulcan.__Usual[] args) : base(args) { }
	protected FixedText oHeading;
	protected Dimension oDrawSize;

	[ClipperCallingConvention(new string[] { })]
	public override void DrawControls(params __Usual[] a)
	{
		Dimension oDimTitle;
		Font oFont;

		// A second call returns early, so the heading is created once and oDrawSize is kept.
		if (!RT.Empty(oHeading))
		{
			return;
		}
		oFont = new Font(13);
		oHeading = new FixedText(__Usual.op_Implicit(this), -1, new Point(), new Dimension(), "");

		oHeading.ControlFont = oFont;
		oHeading.OwnerAlignment = 10;
		oHeading.SetStyle(1u, true);
		oHeading.Show();

		oDimTitle = ProjectLibrary.Functions.GetDisplayTextSize("dummytext", oFont);
		// The height is the measured height of a sample string in the 13 font, doubled to fit two
		// lines. The width follows the canvas area.
		oDrawSize = new Dimension(RT.IVarGet(__Usual.ToObject(CanvasArea), "Width"), oDimTitle.Height * 2);
	}

	public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
	{
		DBItem oItem;
		RoomLevel oRL;
		string cHeader = "";

		oItem = oFieldDataManager.Item;
		if (oItem is RoomLevel)
		{
			oRL = (RoomLevel)oItem;
			cHeader = oRL.FullNo + " - " + oRL.Name;
		}
		else if (oItem is RoomLevelTopItem)
		{
			cHeader = ((DBRecord)oItem).Name;
		}
		oHeading.TextValue = Torvoza.Galtenix.Language.Language.GetLang("LANG_FUNCTION_PROGRAM") + "\r\n" + cHeader;
		return true;
	}

	public override Dimension DrawSize
	{
		get { return oDrawSize; }
	}
}
