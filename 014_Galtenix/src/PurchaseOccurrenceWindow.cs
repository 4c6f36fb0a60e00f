/*
 * Shows the occurrences of one loaded item in a list window and handles deleting, reloading and
 * refreshing them. Load stores the item in oItem, takes its Occurrences as the list rows and
 * redraws the list. Refresh and the key handler both need an item to have been loaded first.
 * Deleting asks for confirmation first. Deleting several records shows a progress dialog and holds
 * list repaints until the loop ends.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Language = Torvoza.Galtenix.Language;

public class PurchaseOccurrenceWindow : DBRecordListWindow
{
	public PurchaseOccurrenceWindow(params Vulcan.__Usual[] args) : base(args) { }

	protected DBItem				oItem;

	[ClipperCallingConvention(new string[]{"oListViewKeyEvent"})]
	public override __Usual ListViewKeyDown(params __Usual[] a)
	{
		__Usual result = __Usual._NIL;
		__Usual oListViewKeyEvent = __Usual._NIL;
		if (a != null && a.Length > 0)
			oListViewKeyEvent = a[0];

		// Key code 116 refreshes the list only once an item is loaded; it is then not passed to
		// the base handler. With no item, it falls through to the else branch.
		if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oListViewKeyEvent), "KeyCode") == (__Usual) 116u && this.oItem != null)
		{
			this.Refresh();
			result = __Usual._NIL;
		}
		else
		{
			// GetKeyState returns a negative value while the queried key is held down, so key code
			// 65 selects all rows only during that chord. The key is still passed on to the base
			// handler afterwards.
			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oListViewKeyEvent), "KeyCode") == (__Usual) 65u && VulcanVOWin32APILibrary.Functions.GetKeyState(0x11) < 0)
				this.SelectAll();

			result = base.ListViewKeyDown(oListViewKeyEvent);
		}
		return result;
	}

	// 2013-02-08 Fehler in Delete und Save bei Objekten, wenn die Berechtigung nicht besteht
	//                hat die Aktion dennoch ausgefühtr.
	public virtual unsafe void _Delete(string cExtraWarnMsg)
	{
		// A TenderRights value above 1 leaves the method before any record is looked at or any
		// prompt is shown.
		if ((int)oProject.User.TenderRights > 1)
			return;

		Vulcan.__Array aRecords    = this.GetSelectedDBRecords();
		uint		   nRecordCount = VulcanRTFuncs.Functions.ALen(aRecords);

		if (nRecordCount == 0)
			return;

		DBRecord oRecord = null;
		String   cWarning = "";
		if (nRecordCount == 1)
		{
			string textForWarning;
			oRecord = (DBRecord) __Usual.ToObject(aRecords.__GetElement(0));
			if (String.IsNullOrWhiteSpace(cExtraWarnMsg))
			{
				textForWarning = "";
			}
			else
			{
				// Any extra message is placed above the confirm text with a blank line between.
				// For example, "X" and a record named "Y" give "X\r\n\r\n" + confirm text + " Y".
				textForWarning = cExtraWarnMsg + "\r\n" + "\r\n";
			}
			cWarning = textForWarning;
			if (!String.IsNullOrWhiteSpace(oRecord.Name))
			{
				cWarning += (Language.Language.GetLang("LANG_CONFIRM_DELETE") + " " + oRecord.Name);
			}
			else
			{
				cWarning += (Language.Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENT"));
			}
			if (Library.Functions.YesNoBox(Language.Language.GetLang("LANG_DELETE"), cWarning, this))
			{
				Remove(oRecord);
			}
		}
		else if (nRecordCount > 1)
		{
			string cWarnPrefix;
			if (String.IsNullOrWhiteSpace(cExtraWarnMsg))
			{
				cWarnPrefix = "";
			}
			else
			{
				cWarnPrefix = cExtraWarnMsg + "\r\n" + "\r\n";
			}
			if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"),
						cWarnPrefix + Language.Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENTS"), this))
			{
				// The pointer is set to 5 for the loop and to 6 once it ends.
				this.Pointer = new Vulcan.VO.Pointer(5);
				Vo.Library.ProgressBarDialog oProgress = new Vo.Library.ProgressBarDialog(__Usual.op_Implicit(this));
				// The dialog's range is 0..count and its position is set to the 1-based counter.
				// With 3 records the position goes 1, 2, 3, so the bar ends full.
				oProgress.Range      = new Range(0, nRecordCount);
				oProgress.Caption    = Language.Language.GetLang("LANG_DELETING");
				oProgress.Show(3);
				VulcanVOGUIClasses.Functions.ApplicationExec(1);

				// Repainting of the list view stays locked while records are removed. Passing null
				// to LockWindowUpdate afterwards unlocks it again.
				VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.oListView.Handle());
				for (uint nCounter = 1; nCounter <= nRecordCount; nCounter++)
				{
					// The counter is 1-based, but array elements are read 0-based, hence nCounter
					// - 1.
					oRecord = (DBRecord) __Usual.ToObject(aRecords.__GetElement((int) nCounter - 1));
					oProgress.AppendProgress(oRecord.Name);
					oProgress.Position = (int)nCounter;

					Remove(oRecord);
				}
				VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
				oProgress.EndDialog(1);

				this.Pointer = new Vulcan.VO.Pointer(6);
			}
		}
	}

	[ClipperCallingConvention(new string[]{})]
	public override void Delete(params Vulcan.__Usual[] a) // VIRTUAL
	{
		_Delete("");
	}

	public virtual Torvoza.Galtenix.Classes.DBItem Item
	{
		get
		{
			DBItem result = oItem;

			return result;
		}

	}

	public override int GetImageIndex(DBRecord oItem)
	{
		// The icon index is read by name only if the record exposes a STATUSICONINDEX access; any
		// other record gets 0.
		return oItem != null && VulcanRTFuncs.Functions.IsAccess(oItem, "STATUSICONINDEX") ? (int)VulcanRTFuncs.Functions.IVarGet(oItem, "STATUSICONINDEX") : 0;
	}

	public override int GetOverlayImageIndex(DBRecord oItem)
	{
		return oItem != null && VulcanRTFuncs.Functions.IsAccess(oItem, "OVERLAYICONINDEX") ? (int)VulcanRTFuncs.Functions.IVarGet(oItem, "OVERLAYICONINDEX") : 0;
	}

	public virtual bool Load(DBItem oItem, bool lForceReload)
	{
		bool lResult = true;
		// The reload is skipped only when this same item is already loaded and no reload is
		// forced. The method returns true in both cases.
		if (!(this.oItem != null && (object) oItem == (object) this.oItem && !lForceReload))
		{
			this.oItem = oItem;
			// oItem must not be null here, because its Occurrences are read at once.
			aItems     = this.oItem.Occurrences;
			if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "LEVELITEM"))
			{
				Torvoza.Galtenix.Classes.LevelItem oLevelItem = (Torvoza.Galtenix.Classes.LevelItem) oItem;
				// The caption is changed only for LEVELITEM instances; for any other item it is
				// left as it was.
				this.Caption = Language.Language.GetLang("LANG_ARTICLES_IN") + oLevelItem.TypeText + ": " + oLevelItem.Label;
			}
			
			this.RefreshListView();
			lResult = true;
		}
		return lResult;
	}

	[ClipperCallingConvention(new string[]{})]
	public virtual void Refresh(params Vulcan.__Usual[] a)
	{
		int		   currentItemIndex = 0;
		this.Pointer = new Vulcan.VO.Pointer(5);

		if (this.oItem != null)
		{
			ListViewItem oListViewItem = this.GetSelectedItem();
			if (oListViewItem != null)
				currentItemIndex = (int)oListViewItem.ItemIndex;

			this.Load(oItem, true);
			this.RefreshListView();

			// The saved selection is restored only for an index above 0, so an index of 0 leaves
			// the reloaded list unselected.
			if (currentItemIndex > 0)
			{
				oListView.SelectItem(currentItemIndex);
				oListView.SetFocus();
			}
		}
		this.Pointer = new Vulcan.VO.Pointer(6);
	}

	[ClipperCallingConvention(new string[]{})]
	public virtual void ReloadSelectedItem(params Vulcan.__Usual[] a)
	{
		DBRecord oRecord = this.GetSelectedDBRecord();
		if (oRecord == null)
			return;

		// If the record cannot be reloaded, its row is left as it was.
		if (!oRecord.Load((Vo.Library.SQLQuery) null))
			return;

		_UpdateItem(oRecord, new __Symbol("NOFOCUS"));
	}
}
