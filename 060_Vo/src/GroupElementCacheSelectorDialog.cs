/*
 * Lets the user pick group element caches that are not yet added to a FlatFlagSubWindow chosen in
 * a combo box. Selecting in the combo box refills the list from that sub window. OK stores every
 * selected list value and the combo's sub window for the GroupElementCaches and SelectedSubWin
 * properties, then ends the dialog with 1. A click on the list box confirms in the same way.
 * Cancel ends with 0 and leaves earlier results untouched.
 */
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GroupElementCacheSelectorDialog : ResizableDialog
{
	protected ListBox oListBox;
	protected __Array aSelectedGroupElements;
	protected FlatFlagSubWindow oSelectedSubWin;

	protected ComboBox oCB;

	public override void __FillListBox(FlatFlagSubWindow oSubWin)
	{
		__Array aItems, aDisplay;
		uint i, nCount;
		GroupElementCache oGEC;
		string cText;

		// Each list entry pairs display text with the cache object as its value. If the group's
		// Frame is "F" and its Label is not empty, the group label is a prefix: group "Doors" with
		// element "Lock" shows "Doors: Lock". Otherwise only the element label is shown.
		aDisplay = oSubWin.NotAddedGroupElementCaches;
		aItems = new __Array(new __Usual[0]);
		nCount = RT.ALen(aDisplay);
		for (i = 1; i <= nCount; i++)
		{
			oGEC = (GroupElementCache)__Usual.ToObject(aDisplay.__GetElement((int)i - 1));
			if (RT.__StringEquals(oGEC.Group.Frame, "F") && !RT.Empty(oGEC.Group.Label))
			{
				cText = oGEC.Group.Label + ": ";
			}
			else
			{
				cText = "";
			}
			RT.AAdd(aItems, new __Array(new __Usual[] { cText + oGEC.Label, oGEC }));
		}

		oListBox.FillUsing(aItems);
	}

	[ClipperCallingConvention(new string[] { })]
	public override void CancelButton(params __Usual[] a)
	{
		EndDialog(0);
	}

	public override __Array GroupElementCaches
	{
		get { return aSelectedGroupElements; }
	}

	[ClipperCallingConvention(new string[] { })]
	public override void OKButton(params __Usual[] a)
	{
		int i, nCount, nItem;

		// A fresh array on each OK discards any earlier selection. With nothing selected, nCount
		// is 0 and the array stays empty.
		aSelectedGroupElements = new __Array(new __Usual[0]);
		nCount = (int)oListBox.SelectedCount;
		nItem = (int)oListBox.FirstSelected();
		// SelectedCount sets how many values are read. FirstSelected gives the first index, and
		// each NextSelected call moves to the following one.
		for (i = 1; i <= nCount; i++)
		{
			RT.AAdd(aSelectedGroupElements, oListBox.GetItemValue(nItem));
			nItem = (int)oListBox.NextSelected();
		}
		oSelectedSubWin = (FlatFlagSubWindow)__Usual.ToObject(oCB.Value);

		EndDialog(1);
	}

	public override FlatFlagSubWindow SelectedSubWin
	{
		get { return oSelectedSubWin; }
	}

	[ClipperCallingConvention(new string[] { "oControlEvent" })]
	public override __Usual ListBoxSelect(params __Usual[] a)
	{
		__Usual oControlEvent = default(__Usual);
		__Usual uControl;
		Control oControl;

		if (a != null && a.Length > 0)
		{
			oControlEvent = a[0];
		}
		if (oControlEvent == new __Usual((object)null))
		{
			uControl = new __Usual((object)null);
		}
		else
		{
			// The control is read from the event before the base handler runs.
			uControl = RT.IVarGet(__Usual.ToObject(oControlEvent), "Control");
		}
		oControl = (Control)__Usual.ToObject(uControl);
		base.ListBoxSelect(oControlEvent);

		// Only a selection in the combo box rebuilds the list. Selections inside the list box fall
		// through to the base handling.
		if (oControl == oCB)
		{
			__FillListBox((FlatFlagSubWindow)__Usual.ToObject(oCB.Value));
		}

		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { "oControlEvent" })]
	public override __Usual ListBoxClick(params __Usual[] a)
	{
		__Usual oControlEvent = default(__Usual);
		__Usual uControl;
		Control oControl;

		if (a != null && a.Length > 0)
		{
			oControlEvent = a[0];
		}
		if (oControlEvent == new __Usual((object)null))
		{
			uControl = new __Usual((object)null);
		}
		else
		{
			uControl = RT.IVarGet(__Usual.ToObject(oControlEvent), "Control");
		}
		oControl = (Control)__Usual.ToObject(uControl);
		base.ListBoxClick(oControlEvent);

		if (oControl == oListBox)
		{
			// A click event from the list box confirms the dialog at once with whatever is
			// selected at that moment.
			OKButton();
		}
		return __Usual._NIL;
	}
}
