/*
 * Split window that pairs a filter selection tree with a detail window and routes view type
 * changes and saves to the tree. Before a switch to a non-empty type, unsaved changes are offered
 * for saving, and a cancel keeps the current type. After saving the current type, an optional
 * notify window receives DYNAMICVIEWFILTERSAVED if it has that method.
 */
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using DataWindow = Vulcan.VO.DataWindow;
using Torvoza.Galtenix.Classes;

public class DynamicViewFilterAdminWindow : FixedSplitWindow
{
	protected DynamicViewFilterSelectionWindow oTrees;
	protected DynamicViewFilterAdminDetailWindow oDetail;
	protected Project oProject;
	protected Vulcan.VO.Window oWindowToNotifyOnChangeInFilter;

	[ClipperCallingConvention(new string[] { })]
	public override void HideNewDelete(params __Usual[] a)
	{
		this.oDetail.HideNewDelete();
	}

	[ClipperCallingConvention(new string[] { })]
	public override void HideSelect(params __Usual[] a)
	{
		this.oDetail.HideSelect();
	}

	public override void NotifyOnChangeInFilter(Vulcan.VO.Window oNotifyWindow)
	{
		oWindowToNotifyOnChangeInFilter = oNotifyWindow;
	}

	[ClipperCallingConvention(new string[] { })]
	public override void SaveCurrentTYpe(params __Usual[] a)
	{
		this.Pointer = new Vulcan.VO.Pointer(5);
		oTrees.SaveCurrentType();
		this.Pointer = new Vulcan.VO.Pointer(6);
		// The notify window is told after every call, whatever the save's outcome, but only if it
		// defines the method.
		if (!VulcanRTFuncs.Functions.Empty(oWindowToNotifyOnChangeInFilter))
		{
			if (VulcanRTFuncs.Functions.IsMethod(oWindowToNotifyOnChangeInFilter, "DYNAMICVIEWFILTERSAVED"))
			{
				VulcanRTFuncs.Functions.Send(oWindowToNotifyOnChangeInFilter, new __Symbol("DYNAMICVIEWFILTERSAVED"));
			}
		}
	}

	[ClipperCallingConvention(new string[] { "oE" })]
	public override __Usual QueryClose(params __Usual[] a)
	{
		__Usual result;
		int liAnswer;
		if (((DynamicGUIElemsTreeSelectionWindow)this.oTrees).HasChanged)
		{
			liAnswer = Library.Functions.YesNoCancelBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_SAVE"), this);
			// Answer 1 saves and allows closing, 3 returns false, and any other answer drops the
			// changes and returns true.
			if (liAnswer == 1)
			{
				this.SaveCurrentTYpe();
			}
			else if (liAnswer == 3) // cancel
			{
				result = false;
				return result;
			}
		}

		result = true;
		return result;
	}

	public override void SaveUserView(string cType)
	{
		this.Pointer = new Vulcan.VO.Pointer(5);
		this.oTrees.SaveType(cType);
		this.Pointer = new Vulcan.VO.Pointer(6);
	}

	public override void UserViewTypeChanged(string cToType)
	{
		if (cToType != "")
		{
			// An empty target type skips the prompt, so pending changes are not offered for saving
			// before the tree clears them.
			if (!this.QueryClose(new __Usual[] { __Usual._NIL }))
			{
				return;
			}
		}

		this.oTrees.UserViewTypeChanged(cToType);
	}
}
