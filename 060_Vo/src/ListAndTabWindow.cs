/*
 * A record list window that shares its pane 2 between a tab window, which edits one record, and a
 * multi-edit dialog, which edits several selected records. Selection changes decide which of the
 * two is shown and what it loads, with lSingleEditMode and oLastChangedItem as shared state. A
 * search box sits in the toolbar and takes focus when the window is shown and when F3 is pressed.
 * Ctrl+C copies records, and closing the window also asks whichever edit pane is active.
 */
using System.Drawing;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Windows.Forms;

//CLASS ListAndTabWindow inherit DBRecordListWindow
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ListAndTabWindow : DBRecordListWindow {
	private const uint WS_BORDER = 0x00800000u;
	private const uint ES_WANTRETURN = 0x1000u;
	private const uint VK_F3 = 0x72u;
	private const int VK_SHIFT = 0x10;
	private const int VK_CONTROL = 0x11;

	protected OneBandSearchSLE oSLE;
	protected DBItemTabInListWindow oTabWindow;
	protected bool lUserCanDeleteFromList;
	protected bool lUserCanEdit;
	protected bool lEnableMultipleEdit;
	protected MultipleDBItemDetailDialog oMultiEditDialog;
	/// <summary>
	/// True while the tab window is the client of pane 2. In this class only SetEditSingleView
	/// assigns it, which keeps the flag and the pane in step.
	/// </summary>
	protected bool lSingleEditMode;
	/// <summary>
	/// Record last loaded into the tab window, so reselecting it skips a reload. It is cleared on
	/// the switch to multiple edit so that the next single selection loads again.
	/// </summary>
	protected Torvoza.Galtenix.Classes.DBRecord oLastChangedItem;

	//METHOD _AddSearchBanner( ... ) CLASS ListAndTabWindow
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void _AddSearchBanner(params Vulcan.__Usual[] a) {
		// The box is created on the toolbar at point 255,4 with dimension 60,40 and is then
		// registered as a band further down.
		oSLE = new OneBandSearchSLE(
			new Vulcan.__Usual((object)this),
			ToolBar,
			(Vulcan.__Usual)(-1),
			new Vulcan.__Usual((object)new Vulcan.VO.Point((Vulcan.__Usual)255, (Vulcan.__Usual)4)),
			new Vulcan.__Usual((object)new Vulcan.VO.Dimension((Vulcan.__Usual)60, (Vulcan.__Usual)40)));
		// SetStyle is called with false for both the border style and the want-return style.
		oSLE.SetStyle((Vulcan.__Usual)WS_BORDER, (Vulcan.__Usual)false);
		oSLE.SetStyle((Vulcan.__Usual)ES_WANTRETURN, (Vulcan.__Usual)false);
		oSLE.SetCueBanner((Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_F3_BRINGS_YOU_HERE"));
		oSLE.Show();

		// Adds the box as the toolbar band under the symbol SEARCHBAND, labelled with the
		// localized search text.
		VulcanRTFuncs.Functions.__InternalSend(ToolBar, "AddBand", new Vulcan.__Usual[] {
			(Vulcan.__Usual)new Vulcan.__Symbol("SEARCHBAND"),
			new Vulcan.__Usual((object)oSLE),
			(Vulcan.__Usual)(-1),
			(Vulcan.__Usual)180,
			(Vulcan.__Usual)20,
			(Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH") });
	}

	//METHOD Notify( ... ) CLASS ListAndTabWindow
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "sEvent", "uExtra" })]
	public override Vulcan.__Usual Notify(params Vulcan.__Usual[] a) {
		Vulcan.__Usual result = Vulcan.__Usual._NIL;
		Vulcan.__Usual sEvent = default(Vulcan.__Usual);
		Vulcan.__Usual uExtra = default(Vulcan.__Usual);

		if (a != null && a.Length > 0) {
			sEvent = a[0];
			if (a.Length > 1) {
				uExtra = a[1];
			}
		}

		// Only a SAVE event whose extra argument is a non-empty object is handled, and that object
		// is cast to DBRecord and passed to _UpdateItem as an update. Every other event is
		// ignored, and NIL is always returned.
		if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("SAVE") && !VulcanRTFuncs.Functions.Empty(uExtra) && VulcanRTFuncs.Functions.IsObject(uExtra)) {
			_UpdateItem((Torvoza.Galtenix.Classes.DBRecord)Vulcan.__Usual.ToObject(uExtra), new Vulcan.__Symbol("UPDATE"));
		}
		return result;
	}

	//METHOD Add( ... ) CLASS ListAndTabWindow
	public override void Add(Torvoza.Galtenix.Classes.DBRecord oDBRecord) {
		// Pane 2 is switched to the tab window before the base adds the record, so adding from
		// multi-edit mode returns to single view.
		SetEditSingleView(true);
		base.Add(oDBRecord);
		// Only DBITEM instances are announced to the tab window, while other records only go into
		// the list.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual((object)oDBRecord), "DBITEM")) {
			Torvoza.Galtenix.Classes.DBItem oItem = (Torvoza.Galtenix.Classes.DBItem)(object)oDBRecord;
			oTabWindow.NewItemAdded(oItem);
		}
	}

	//METHOD Delete() CLASS ListAndTabWindow
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override void Delete(params Vulcan.__Usual[] a) {
		// Without delete rights the call does nothing, and the passed arguments are never used.
		if (lUserCanDeleteFromList) {
			base.Delete();
			if (oListView.ItemCount == (Vulcan.__Usual)0) {
				SetEditSingleView(true);  //Auf Einzelansiecht schalten, falls ganz zu Anfang eine Löschung kommt
				oTabWindow.Load(new Vulcan.__Usual((object)null), (Vulcan.__Usual)true);  //das Ganze leeren
			}
		}
	}

	//METHOD QueryClose( ... ) CLASS ListAndTabWindow
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
	public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a) {
		Vulcan.__Usual result;
		Vulcan.__Usual oEvent = default(Vulcan.__Usual);

		if (a != null && a.Length > 0) {
			oEvent = a[0];
		}

		bool lStillOpenChildwindows = false;

		// Only the pane currently shown is asked: the tab window in single mode, otherwise the
		// multi-edit dialog if multiple edit is enabled.
		if (lSingleEditMode) {
			lStillOpenChildwindows = (bool)oTabWindow.QueryClose(oEvent);
		} else if (lEnableMultipleEdit) {
			lStillOpenChildwindows = (bool)oMultiEditDialog.QueryClose(oEvent);
		}

		// Both the base and the asked pane must agree before the window closes. If neither pane
		// was asked, the flag stays false and the result is false.
		result = (Vulcan.__Usual)((bool)base.QueryClose(oEvent) && lStillOpenChildwindows);

		return result;
	}

	//METHOD Show( ... ) CLASS ListAndTabWindow
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "n" })]
	public override Vulcan.__Usual Show(params Vulcan.__Usual[] a) {
		Vulcan.__Usual result = Vulcan.__Usual._NIL;
		Vulcan.__Usual n = default(Vulcan.__Usual);

		if (a != null && a.Length > 0) {
			n = a[0];
		}

		base.Show(n);

		// Focus moves to the search box only after the base has shown the window.
		oSLE.SetFocus();

		return result;
	}

	//METHOD Search
	public virtual void Search(string cSearch) {
		Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Search must be overwritten");
		// The base version leaves the list empty: aItems becomes an empty array and the view is
		// refreshed.
		aItems = new Vulcan.__Array(new Vulcan.__Usual[0]);
		RefreshListView();
	}

	//METHOD ListViewSelectionChanged( ... ) CLASS ListAndTabWindow
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oE" })]
	public override Vulcan.__Usual ListViewSelectionChanged(params Vulcan.__Usual[] a) {
		Vulcan.__Usual result = Vulcan.__Usual._NIL;
		Vulcan.__Usual oE = default(Vulcan.__Usual);

		if (a != null && a.Length > 0) {
			oE = a[0];
		}

		// The tab window is asked to close before any switch or reload, whichever path follows.
		oTabWindow.QueryClose();
		// For example, three selected records with multiple edit enabled and edit rights all load
		// into the multi-edit dialog.
		if (SelectedCount > 1 && lEnableMultipleEdit && lUserCanEdit) {
			SetEditSingleView(false);
			oLastChangedItem = null;
			Vulcan.__Array oDBRecords = GetSelectedDBRecords();
			oMultiEditDialog.LoadMultiple(oDBRecords);
			return result;
		}
		Torvoza.Galtenix.Classes.DBRecord oDBItem = GetSelectedDBRecord();
		if ((object)oLastChangedItem == (object)oDBItem) {
			return result;
		}

		// With several records selected but no edit rights, the tab window still loads the single
		// record that GetSelectedDBRecord returns.
		if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual((object)oDBItem)) &&
			(object)oDBItem != (object)oLastChangedItem &&
			(SelectedCount == 1 || !lUserCanEdit)) {

			oLastChangedItem = oDBItem;
			// The window pointer is set before the load and set again once the load is done.
			Pointer = new Vulcan.__Usual((object)new Vulcan.VO.Pointer((Vulcan.__Usual)5));
			SetEditSingleView(true);

			if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual((object)oDBItem))) {
				oTabWindow.Load(new Vulcan.__Usual((object)oDBItem), (Vulcan.__Usual)false);
			}
			Pointer = new Vulcan.__Usual((object)new Vulcan.VO.Pointer((Vulcan.__Usual)6));
		}

		return result;
	}

	//METHOD OnKey( ... ) CLASS ListAndTabWindow
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oControl", "wKeyCode" })]
	public override Vulcan.__Usual OnKey(params Vulcan.__Usual[] a) {
		Vulcan.__Usual result = Vulcan.__Usual._NIL;
		Vulcan.__Usual oControl = default(Vulcan.__Usual);
		Vulcan.__Usual wKeyCode = default(Vulcan.__Usual);

		if (a != null && a.Length > 0) {
			oControl = a[0];
			if (a.Length > 1) {
				wKeyCode = a[1];
			}
		}

		base.OnKey(oControl, wKeyCode);

		// F3 is checked after the base has handled the key.
		if (wKeyCode == (Vulcan.__Usual)VK_F3) {
			oSLE.SetFocus();
		}

		// GetKeyState is negative while a key is held down, so this branch needs Ctrl pressed
		// together with C.
		if (wKeyCode == (Vulcan.__Usual)67 && VulcanVOWin32APILibrary.Functions.GetKeyState(VK_CONTROL) < 0) { //Come on: choose C
			//Can user change project? If not, no copy
			if (oProject.User.EquipmentRights == 1) {
				// Ctrl+Shift+C copies multiple records, while plain Ctrl+C copies one.
				if (VulcanVOWin32APILibrary.Functions.GetKeyState(VK_SHIFT) < 0) {
					CopyMultiple();
				} else {
					Copy();
				}
			}
		}

		return result;
	}

	public virtual void SetEditSingleView(bool lToSingleView) {
		// An unchanged mode returns early, so repeated calls do not reset the pane client.
		if (lToSingleView == lSingleEditMode) {
			return;
		}
		lSingleEditMode = lToSingleView;
		if (lToSingleView) {
			SetPaneClient(new Vulcan.__Usual((object)oTabWindow), (Vulcan.__Usual)2);
		} else if (lEnableMultipleEdit) {
			SetPaneClient(new Vulcan.__Usual((object)oMultiEditDialog), (Vulcan.__Usual)2);
		}
	}
}
