/*
 * Forms a tab page with one yellow multi-line note field for a function-program group element.
 * DrawControls must run first, because it creates the note element that LoadFromItem fills from
 * the level's note. Edits notify the owner. Save writes the text back, saves the level and asks
 * the owner to refresh that tree item.
 */
using System.Collections.Concurrent;

using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;
using Vulcan.Internal;
using Library;
using Domain;
using System.Windows.Forms;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using TaskDialogInterop;
using Domain.DynGui;
using Languages;
using Infrastructure;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;


namespace renraVo
{
public class YellowNoteTabPage : TabDialogPage

{
	public YellowNoteTabPage(params Vulcan.__Usual[] args) : base(args) { }
	protected Project oProject;

	protected GUIElementMultiLine oNoteGE;

	protected GroupElementCacheContainerLevel oGroupElementCacheLevel;

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override void DrawControls(params __Usual[] a)
	{
		Vo.ProjectLibrary.DynamicGUIDrawer oDrawer;
		var oDrawerProperties = new Vo.ProjectLibrary.DrawerProperties {
			BorderLabel = string.Format("{0}  ({1})", Language.GetLang("LANG_NOTE"), Language.GetLang("LANG_PRESS_F2_FOR_EXPAND_EDITING")),
			DrawGroupLabelAsHeading = true,
			BorderLabelBackground = new Vulcan.VO.Brush(new __Usual[] {new Vulcan.VO.Color(7)})
		};
		this.Size = new Vulcan.VO.Dimension(500, 50);
		var nWidth = (int)(Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - 10);
		oNoteGE = new GUIElementMultiLine(new __Array(new __Usual[] {nWidth, 6}), 2) {OwnerAlignment = 1152u};
		oDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer(Vulcan.__Usual.op_Implicit(oDrawerProperties));
		oDrawer.Add("", Vulcan.__Usual.op_Implicit(oNoteGE));
		var oBoundingBox = oDrawer.Draw(this, new Vulcan.VO.Point(5, Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height")));
		this.Background = new Vulcan.VO.Brush(new __Usual[] {new Vulcan.VO.Color(7)});
		this.Size = new Vulcan.VO.Dimension(oBoundingBox.Width, oBoundingBox.Height);
		// The control exists only once the drawer has drawn the element, so its yellow background
		// is set last.
		var oNoteControl = oNoteGE.Control;
		oNoteControl.Background = new Vulcan.VO.Brush(new __Usual[] {new Vulcan.VO.Color(246, 250, 183)}); // Yellow color
	}

	/// <summary>
	/// Fails, with a log entry, when DrawControls has not yet created the note field. Reading Note
	/// may create a new, empty note on the level.
	/// </summary>
	public virtual bool LoadFromItem(GroupElementCacheContainerLevel oGroupElementCacheLevel)
	{
		if(Functions.Empty(Vulcan.__Usual.op_Implicit(oNoteGE)))
		{
			Library.Functions.DebugOutput("ERROR - note element is not created");
			return false;
		}
		this.oGroupElementCacheLevel = oGroupElementCacheLevel;
		oNoteGE.Value = this.oGroupElementCacheLevel.Note.Note;
		return true;
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override __Usual EditChange(params __Usual[] a)
	{
		// Every edit only tells the owner that the page was edited; nothing is saved here.
		VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("EDITED"));
		return __Usual._NIL;
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override bool Save(params __Usual[] a)
	{
		oGroupElementCacheLevel.Note.Note = (string)oNoteGE.Value;
		if(!oGroupElementCacheLevel.Save())
		{
			return false;
		}
		// Refreshing the tree item lets its icon switch between the element icon and the note icon
		// as the note text changes.
		VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATETREELEVELITEM"), __Usual.op_Implicit(oGroupElementCacheLevel));
		return true;
	}
}
}
