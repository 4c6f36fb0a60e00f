/*
 * Shows a modal dialog that edits a DBRecord through a drawer and a GUI element container. OK asks
 * the container to save and ends the dialog with 1. Cancel and Close end it with 0. After OK, the
 * DBRecord property is null if the save failed. Show puts focus on the first editable data element
 * before the window appears.
 */
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;
#pragma warning disable 219
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicDrawerDBRecordDialog : DialogWindow
{
	public DynamicDrawerDBRecordDialog(params Vulcan.__Usual[] args) : base(args) { }
	protected DynamicGUIDrawer oDrawer;
	protected GUIElementDBItemContainer oContainer;
	protected DBRecord oItem;
	protected bool lOnlyRead;

	protected PushButton oOKButton;
	protected PushButton oCloseButton;

	[ClipperCallingConvention(new string[] { })]
	public virtual __Usual CancelButton(params __Usual[] a)
	{
		EndDialog(0);

		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual __Usual CloseButton(params __Usual[] a)
	{
		EndDialog(0);

		return __Usual._NIL;
	}

	public virtual DBRecord DBRecord
	{
		get { return oItem; }
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual __Usual OKButton(params __Usual[] a)
	{
		// A failed save clears oItem, so callers that read DBRecord after a result of 1 get null.
		// The dialog still closes with 1.
		if (!oContainer.Save())
		{
			oItem = null;
		}

		EndDialog(1);
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { "kShowState" })]
	public override __Usual Show(params __Usual[] a)
	{
		__Usual kShowState = default(__Usual);
		__Usual uRet;
		uint i, nCount;
		GUIElement oGUIElement;
		Control oControl;

		if (a != null && a.Length > 0)
		{
			kShowState = a[0];
		}
		// When no show state is passed, kShowState is 3.
		RT.Default(ref kShowState, 3);

		// Without a drawer there are no elements to draw, so the base Show is never called and the
		// window stays hidden.
		if (RT.Empty(__Usual.op_Implicit(oDrawer)))
		{
			Library.Functions.DebugOutput("DynamicDrawerDBRecordDialog:Show() Drawer empty - unable to draw");
			return __Usual._NIL;
		}

		nCount = RT.ALen(oDrawer.DataGUIElements);
		// i runs 1-based and is shifted to a 0-based index for __GetElement. The loop stops at the
		// first element that is not read-only and has a non-empty control, so focus is set before
		// base.Show.
		for (i = 1; i <= nCount; i++)
		{
			oGUIElement = (GUIElement)__Usual.ToObject(oDrawer.DataGUIElements.__GetElement((int)i - 1));
			if (!oGUIElement.IsReadOnly)
			{
				oControl = oGUIElement.Control;
				if (!RT.Empty(oControl))
				{
					oControl.SetFocus();
					break;
				}
			}
		}

		uRet = base.Show(kShowState);
		return uRet;
	}
}
