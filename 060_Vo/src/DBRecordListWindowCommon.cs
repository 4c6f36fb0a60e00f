/*
 * Shows DBRecord objects in a ListView and keeps the array aItems of those records next to the
 * visible rows. Each row holds its record as the value of the first column, which is how Seek,
 * FindByValue, GetDBRecord and the selection and checkbox readers map rows back to records. The
 * add methods and Remove update aItems and then call _UpdateItem with an action symbol, which
 * decides whether a row is inserted, rebuilt or deleted and how selection and focus move.
 * Subclasses fill each row's cells in _BuildListViewItem, and RefreshListView rebuilds every row
 * from aItems. Positions in aItems and in the ListView are 1-based.
 */
using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

[StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto) ]
public abstract class DBRecordListWindowCommon : ListWindowCommon
{
	#region Fields

	protected Project oProject					           ;
	
	/// <summary>
	/// Records backing the list, in 1-based order. The add methods create it when it is empty, and
	/// RefreshListView rebuilds the rows from it.
	/// </summary>
	protected __Array aItems                     ;
	
	protected string cDialogCaption              ;
	
	protected __Array aDialogElementWidths       ;
	
	protected __Array aDialogCharacterWidths     ;
	
	protected __Array aDialogGUIElements         ;
	
	protected bool lGUIElementsDialogAsReadOnly  ;
	
	/// <summary>
	/// Only written through the DefaultCheckBoxValue setter in this class.
	/// </summary>
	protected bool lDefaultCheckBoxValue         ;
	
	/// <summary>
	/// Carries the AddAfter position into _UpdateItem, which takes no position argument. It must be
	/// set before _UpdateItem runs with the ADDAFTER action.
	/// </summary>
	protected uint nTmpAddAfter;

	#endregion

	/// <summary>
	/// Subclasses write the list to an Excel writer, using nHeaderStyle for the header.
	/// </summary>
	public abstract override bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle) ;

	/// <summary>
	/// Fills/changes the contents of the displayed listviewitem
	/// </summary>
	public override void _BuildListViewItem(ListViewItem oLVI, DBRecord oItem, uint nRowNo) {
		// The base version only writes a debug message, so the cells of a row stay unfilled unless
		// a subclass overrides this.
		Library.Functions.DebugOutput(new __Usual[]{(__Usual)"ERROR: must be overwritten", (__Usual)VulcanRTFuncs.Functions.ClassName(this)}) ;
	}

	/// <summary>
	/// Selects or unselects all items in the listview
	/// </summary>
	public override void _SelectAll(bool lSelected) {
		ListViewItem oLVI                     ;
		string cWork                          ;
		ListView oListView                    ;
		uint nI                               ;
		uint nCount                           ;

		oListView = this.oListView;
		nCount = (uint) oListView.ItemCount;
		// A list with no columns or no rows is left untouched.
		if ((int) oListView.ColumnCount == 0 || nCount == 0){
			return;
		}
		// Without checkboxes, "all" means the selection state of every row, set row by row from 1
		// to nCount.
		if (!(bool) oListView.CheckBoxes){
			for(nI=1; nI<=nCount; nI++) {
				((ListView)(this.oListView)).SelectItem(new __Usual[]{(__Usual)nI,(__Usual)lSelected});
			}
			return;
		}
		// With checkboxes, the checked state is set instead. Each changed item must be written
		// back with SetItemAttributes, or the ListView keeps its old state.
		for(nI=1; nI<=nCount; nI++) {
			oLVI = (ListViewItem) __Usual.ToObject(oListView.GetItemAttributes(new __Usual[]{(__Usual)nI}));
			if (!VulcanRTFuncs.Functions.Empty((__Usual)oLVI)){
				oLVI.Checked = (__Usual)lSelected;
				cWork = this.cCheckBoxValueField;
				// When cCheckBoxValueField names a property, the same boolean is also stored on
				// the row's record through that symbol, so record and checkbox agree.
				if (!VulcanRTFuncs.Functions.Empty((__Usual)cWork)){
					VulcanRTFuncs.Functions.IVarPut(this.GetDBRecord(oLVI), (string) VulcanRTFuncs.Functions.String2Symbol(cWork), (__Usual)lSelected);
				}
				oListView.SetItemAttributes(new __Usual[]{(__Usual)oLVI});
			}
		}
	}

	/// <summary>
	/// Updates the selected items in the listview
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void UpdateSelectedItems(params __Usual[] aArgs) {
		__Array aWork                         ;
		uint nCount                           ;
		uint nI                               ;
		// Each selected record is refreshed with the UPDATE action, which rebuilds its existing
		// row in place.
		aWork = this.GetSelectedDBRecords();
		nCount = VulcanRTFuncs.Functions.ALen(aWork);
		for(nI=1; nI<=nCount; nI++) {
			this._UpdateItem((DBRecord) __Usual.ToObject(aWork.__GetElement((int)nI - 1)), new __Symbol("UPDATE"));
		}
	}

	/// <summary>
	/// Adds an item after a given position in the listview
	/// </summary>
	public override void AddAfter(DBRecord oItem, uint nItemPosistion) {
		// Stored first because _UpdateItem reads nTmpAddAfter to position the new row.
		nTmpAddAfter = nItemPosistion;
		if (VulcanRTFuncs.Functions.Empty((__Usual)aItems)){
			aItems = new __Array(new __Usual[0]);
		}
		// The row is built before the record enters aItems. The AScan in _UpdateItem then finds no
		// position unless the record was already in the array.
		this._UpdateItem(oItem, new __Symbol("ADDAFTER"));
		// AAdd grows the array by one slot, and AIns shifts the tail right, dropping that trailing
		// NIL. For {A,B,C} and position 2 this gives {A,B,C,NIL}, then {A,B,NIL,C}, and the record
		// X then lands at index 2: {A,B,X,C}.
		VulcanRTFuncs.Functions.AAdd(aItems, __Usual._NIL);
		VulcanRTFuncs.Functions.AIns(aItems, nItemPosistion + 1);
		aItems.__SetElement(__Usual.op_Implicit(oItem), (int)(nItemPosistion + 1) - 1);
	}

	/// <summary>
	/// Adds a new item to the listview, but doesn't move the focus or selection
	/// </summary>
	public override void AddNoFocus(DBRecord oDBRecord) {
		if (VulcanRTFuncs.Functions.Empty((__Usual)aItems)){
			aItems = new __Array(new __Usual[0]);
		}
		// The record is appended before _UpdateItem runs, so its row number from AScan is its new
		// array position.
		VulcanRTFuncs.Functions.AAdd(aItems, __Usual.op_Implicit(oDBRecord));
		this._UpdateItem(oDBRecord, new __Symbol("ADDNOFOCUS"));
	}

	/// <summary>
	/// Inserts, modifies, removes or ignores the item in the listview depending on the sAction parameter
	/// </summary>
	public override void _UpdateItem(DBRecord oItem, __Symbol sAction) {
		bool lNew = false                     ;
		bool lAdd                             ;
		uint nItemPos                         ;
		ListViewItem oTmpLVI                  ;
		ListViewItem oLVI                     ;
		uint nCount                           ;
		uint nWorkArea = 0                    ;
		uint nI                               ;
		__Array aSelItems                     ;

		// An empty record is ignored.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem))){
			return;
		}
		// A record that IsNew counts as an add whatever the action.
		lAdd = oItem.IsNew || sAction == new __Symbol("ADD") || sAction == new __Symbol("ADDAFTERSELECTED") || sAction == new __Symbol("ADDAFTER") || sAction == new __Symbol("ADDNOFOCUS");
		// A new row is created only if no row already holds this record (Seek by value in column
		// 1). NOADD blocks creation even for a new record.
		if (lAdd && sAction != new __Symbol("NOADD") && VulcanRTFuncs.Functions.Empty(((ListView)(oListView)).Seek(new __Usual[]{__Usual.op_Implicit(oItem), (__Usual)1}))){
			oLVI = new ListViewItem();
			lNew = true;
		}
		else{
			oLVI = (ListViewItem) __Usual.ToObject(oListView.FindByValue(new __Usual[]{__Usual.op_Implicit(oItem)}));
		}
		// A record without a row, and not being added, is silently skipped. UPDATE on a record
		// that is not shown does nothing.
		if (VulcanRTFuncs.Functions.Empty((__Usual)oLVI)){
			return;
		}
		// Removal applies to deleted records or the REMOVE action. NOREMOVE keeps the row even
		// when the record is deleted.
		if ((oItem.IsDeleted || sAction == new __Symbol("REMOVE")) && sAction != new __Symbol("NOREMOVE")){
			nItemPos = (uint) oLVI.ItemIndex;
			((ListView)(oListView)).DeleteItem(new __Usual[]{(__Usual)nItemPos});
			// After the delete, the row that moved into the freed slot gets selection and focus.
			// With 5 rows, deleting row 3 selects the new row 3.
			if (nItemPos <= (uint)((ListView)(oListView)).ItemCount){
				((ListView)(oListView)).SelectItem(new __Usual[]{(__Usual)nItemPos,(__Usual)true});
				oLVI = (ListViewItem) __Usual.ToObject(((ListView)(oListView)).GetItemAttributes(new __Usual[]{(__Usual)nItemPos}));
				oLVI.Focused = true;
				((ListView)(oListView)).SetItemAttributes(new __Usual[]{(__Usual)oLVI});
			}
			else{
				// If the last row was deleted, focus moves to the new last row. With 5 rows,
				// deleting row 5 selects row 4. Nothing is selected when the list became empty.
				if (nItemPos - 1 != 0 && (int)((ListView)(oListView)).ItemCount > 0){
					((ListView)(oListView)).SelectItem(new __Usual[]{(__Usual)(nItemPos - 1), (__Usual)true});
					oLVI = (ListViewItem) __Usual.ToObject(((ListView)(oListView)).GetItemAttributes(new __Usual[]{(__Usual)(nItemPos - 1)}));
					oLVI.Focused = true;
					((ListView)(oListView)).SetItemAttributes(new __Usual[]{(__Usual)oLVI});
				}
			}
			((Control)(oListView)).SetFocus();
		}
		else{
			// The 1-based position in aItems, or 0 if the record is absent, is passed to
			// _BuildListViewItem as the row number.
			nItemPos = VulcanRTFuncs.Functions.AScan(new __Usual[]{(__Usual)this.aItems, __Usual.op_Implicit(oItem)});
			this._BuildListViewItem(oLVI, oItem, nItemPos);
			// For a new row, every currently selected item is visited. Selection and focus are
			// cleared unless the action keeps them (ADDAFTERSELECTED, ADDNOFOCUS).
			if (lNew){
				aSelItems = this.GetSelectedItems();
				nCount = VulcanRTFuncs.Functions.ALen(aSelItems);
				for(nI=1; nI<=nCount; nI++) {
					oTmpLVI = (ListViewItem) __Usual.ToObject(aSelItems.__GetElement((int)nI - 1));
					if (sAction != new __Symbol("ADDAFTERSELECTED") && sAction != new __Symbol("ADDNOFOCUS")){
						oTmpLVI.Selected = false;
						oTmpLVI.Focused = false;
					}
					// The value after the loop is the index of the last item in the selection
					// array, used as the insert point for ADDAFTERSELECTED.
					nWorkArea = (uint) oTmpLVI.ItemIndex;
					((ListView)(oListView)).SetItemAttributes(new __Usual[]{(__Usual)oTmpLVI});
				}
				// The new row takes focus and selection except with ADDNOFOCUS.
				if (sAction != new __Symbol("ADDNOFOCUS")){
					oLVI.Focused = true;
					oLVI.Selected = true;
				}
				// With no selection, nWorkArea stays 0 and ADDAFTERSELECTED falls through to a
				// plain append.
				if (sAction == new __Symbol("ADDAFTERSELECTED") && nWorkArea != 0U){
					((ListView)(oListView)).InsertItem(new __Usual[]{(__Usual)oLVI, (__Usual)nWorkArea});
				}
				else{
					if (sAction == new __Symbol("ADDAFTER")){
						((ListView)(oListView)).InsertItem(new __Usual[]{(__Usual)oLVI, (__Usual)nTmpAddAfter});
					}
					else{
						((ListView)(oListView)).AddItem(new __Usual[]{(__Usual)oLVI});
					}
				}
				// Positioned inserts are not sorted. Every other add sorts the list first and then
				// scrolls to the row's index after the sort.
				if (sAction != new __Symbol("ADDAFTERSELECTED") && sAction != new __Symbol("ADDAFTER")){
					this.oListView.DoSort();
					((ListView)(oListView)).EnsureVisible(new __Usual[]{(__Usual)oLVI.ItemIndex, (__Usual)true});
				}
			}
			else{
				((ListView)(oListView)).SetItemAttributes(new __Usual[]{(__Usual)oLVI});
			}
			// Focus returns to the ListView except for NOFOCUS and ADDNOFOCUS.
			if (sAction != new __Symbol("NOFOCUS") && sAction != new __Symbol("ADDNOFOCUS")){
				((Control)(oListView)).SetFocus();
			}
		}
	}

	#region Returns

	/// <summary>
	/// Matches by the record's Equals, while Contains relies on AScan's match. The two can disagree
	/// for different objects that Equals treats as the same.
	/// </summary>
	public override bool ContainsByTypeAndID(DBRecord oDBRecord) {
		uint nCount                           ;
		uint nI                               ;
		// An empty or unset aItems means nothing is contained.
		if (VulcanRTFuncs.Functions.Empty((__Usual)aItems)){
			return false;
		}
		nCount = VulcanRTFuncs.Functions.ALen(aItems);
		for(nI=1; nI<=nCount; nI++) {
			if (oDBRecord.Equals(__Usual.ToObject(aItems.__GetElement((int)nI - 1)))){
				return true;
			}
		}
		return false;
	}

	public override bool Contains(DBRecord oDBRecord) {
		return VulcanRTFuncs.Functions.AScan(new __Usual[]{(__Usual)aItems, __Usual.op_Implicit(oDBRecord)}) != 0 ;
	}

	#endregion

	/// <summary>
	/// Adds an item to the listview
	/// </summary>
	public override void Add(DBRecord oDBRecord) {
		// Appended to aItems before _UpdateItem so the row is built with its array position. The
		// ADD action then sorts the list and focuses the new row.
		if (VulcanRTFuncs.Functions.Empty((__Usual)aItems)){
			aItems = new __Array(new __Usual[0]);
		}
		VulcanRTFuncs.Functions.AAdd(aItems, __Usual.op_Implicit(oDBRecord));
		this._UpdateItem(oDBRecord, new __Symbol("ADD"));
	}

	public override void EnsureVisible(DBRecord oItem, bool lPartly) {
		ListViewItem oLVI                     ;
		// Finds the row by its column-1 value. A record that is not shown is ignored.
		oLVI = (ListViewItem) __Usual.ToObject(((ListView)(oListView)).Seek(new __Usual[]{__Usual.op_Implicit(oItem), (__Usual)1}));
		if (!VulcanRTFuncs.Functions.Empty((__Usual)oLVI)){
			((ListView)(oListView)).EnsureVisible(new __Usual[]{(__Usual)oLVI.ItemIndex, (__Usual)lPartly});
		}
	}

	public override void AddAfterSelected(DBRecord oDBRecord) {
		if (VulcanRTFuncs.Functions.Empty((__Usual)aItems)){
			aItems = new __Array(new __Usual[0]);
		}
		VulcanRTFuncs.Functions.AAdd(aItems, __Usual.op_Implicit(oDBRecord));
		// The record is appended at the end of aItems, but its row is inserted at the last
		// selected item's index. Array order and row order can therefore differ until
		// RefreshListView runs.
		this._UpdateItem(oDBRecord, new __Symbol("ADDAFTERSELECTED"));
	}

	/// <summary>
	/// Removes an item from the database, and from the listview and its internal dbrecordlist
	/// </summary>
	public override bool Remove(DBRecord oDBRecord) {
		bool lSaved                           ;
		uint nArrayPos                        ;
		lSaved = false;
		// Only records held in aItems are handled. Any other record returns false untouched.
		nArrayPos = VulcanRTFuncs.Functions.AScan(new __Usual[]{(__Usual)aItems, __Usual.op_Implicit(oDBRecord)});
		if (nArrayPos != 0){
			// A new record has nothing stored yet, so Delete alone counts as success. An existing
			// record must also Save successfully.
			if (oDBRecord.IsNew){
				lSaved = true;
				oDBRecord.Delete();
			}
			else{
				oDBRecord.Delete();
				if (oDBRecord.Save()){
					lSaved = true;
				}
			}
			if (lSaved){
				// ADel shifts the later elements left and leaves a NIL at the end, which ASize
				// then trims off.
				VulcanRTFuncs.Functions.ADel(aItems, nArrayPos);
				VulcanRTFuncs.Functions.ASize(aItems, VulcanRTFuncs.Functions.ALen(aItems) - 1);
				// The owner is told with an UPDATE notice before the row goes, and only if it has
				// a NOTIFY method.
				if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY")){
					VulcanRTFuncs.Functions.Send(new __Usual[]{this.Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("UPDATE"), __Usual.op_Implicit(oDBRecord)});
				}
				this._UpdateItem(oDBRecord, new __Symbol("REMOVE"));
			}
		}
		// False when the record was not in aItems or its Save failed. In either case aItems and
		// the rows are left as they were.
		return lSaved;
	}

	/// <summary>
	/// Sets the default value of the checkboxes
	/// </summary>
	public override bool DefaultCheckBoxValue {
		set {
			lDefaultCheckBoxValue = value;
		}
	}

	public override void DoOpen(DBRecord oItem) {
	}

	/// <summary>
	/// Returns null when the ListView has no columns or the item is empty. Otherwise it returns the
	/// value held under the first column's name.
	/// </summary>
	public override DBRecord GetDBRecord(ListViewItem oLVI) {
		ListViewColumn oCol                   ;
		if ((int)((ListView)(oListView)).ColumnCount <= 0){
			return null ;
		}
		oCol = (ListViewColumn) __Usual.ToObject(((ListView)(oListView)).GetColumn(new __Usual[]{(__Usual)1}));
		if (!VulcanRTFuncs.Functions.Empty((__Usual)oLVI)){
			return (DBRecord) __Usual.ToObject(oLVI.GetValue(new __Usual[]{(__Usual)oCol.NameSym})) ;
		}
		return null ;
	}

	public override int GetImageIndex(DBRecord oItem) {
		return 0 ;
	}

	#region Returns

	public override __Array ItemsChecked {
		get {
			__Array aResult                       ;
			ListView oListView                    ;
			ListViewColumn oCol                   ;
			__Symbol cName                        ;
			DBRecord oItem                        ;
			uint nI                               ;
			uint nCount                           ;

			aResult = new __Array(new __Usual[0]) ;
			oListView = this.oListView;
			// Returns an empty array when checkboxes are off or there are no columns.
			if (!(bool) oListView.CheckBoxes || (int) oListView.ColumnCount == 0){
				return aResult;
			}
			oCol = (ListViewColumn) __Usual.ToObject(oListView.GetColumn(new __Usual[]{(__Usual)1}));
			cName = (__Symbol) oCol.NameSym;
			nCount = (uint) oListView.ItemCount;
			for(nI=1; nI<=nCount; nI++) {
				ListViewItem oLVI;
				oLVI = (ListViewItem) __Usual.ToObject(oListView.GetItemAttributes(new __Usual[]{(__Usual)nI}));
				if (!VulcanRTFuncs.Functions.Empty((__Usual)oLVI)){
					if ((bool) oLVI.Checked){
						oItem = (DBRecord) __Usual.ToObject(oLVI.GetValue(new __Usual[]{(__Usual)cName}));
						// Checked rows without a record value are skipped.
						if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem))){
							VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(oItem)) ;
						}
					}
				}
			}
			return aResult;
		}
	}

	[ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
	public override __Usual GetListItemDesc(params __Usual[] aArgs) {
		__Usual oItem=__Usual._NIL;
		__Usual cDefaultName=__Usual._NIL;
		// Arguments are positional: the item first, then the default name.
		if (aArgs != null && aArgs.Length > 0) {
			oItem = aArgs[0];
			if (aArgs.Length > 1) {
				cDefaultName = aArgs[1];
			}
		}

		// The constructor receives them in the opposite order, default name first.
		return (__Usual) new DBRecordListItemDesc(new __Usual[]{cDefaultName, oItem}) ;
	}

	public override int GetOverlayImageIndex(DBRecord oItem) {
		return 0 ;
	}

	#endregion

	[ClipperCallingConvention(new string[] { })]
	public override DBRecord GetSelectedDBRecord(params __Usual[] aArgs) {
		return this.GetDBRecord((ListViewItem) __Usual.ToObject(((ListView)(this.oListView)).GetSelectedItem())) ;
	}

	[ClipperCallingConvention(new string[] { })]
	public override __Array GetSelectedDBRecords(params __Usual[] aArgs) {
		__Array aSelected                     ;
		__Array aResult                       ;
		uint nSelCount                        ;
		ListViewColumn oCol                   ;
		ListViewItem oLVI                     ;
		uint nI                               ;
		aResult = new __Array(new __Usual[0]) ;
		// Returns null, not an empty array, when there are no columns. Unlike ItemsChecked, it
		// does not filter out empty row values.
		if ((int)((ListView)(this.oListView)).ColumnCount == 0){
			return null;
		}
		aSelected = this.GetSelectedItems();
		nSelCount = VulcanRTFuncs.Functions.ALen(aSelected);
		oCol = (ListViewColumn) __Usual.ToObject(((ListView)(this.oListView)).GetColumn(new __Usual[]{(__Usual)1}));
		for(nI=1; nI<=nSelCount; nI++) {
			oLVI = (ListViewItem) __Usual.ToObject(aSelected.__GetElement((int)nI - 1));
			VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit((DBRecord) __Usual.ToObject(oLVI.GetValue(new __Usual[]{(__Usual)oCol.NameSym})))) ;
		}
		return aResult;
	}

	[ClipperCallingConvention(new string[] { "oListView" })]
	public override __Usual OnReturnKeyDown(params __Usual[] aArgs) {
		__Usual oListView=__Usual._NIL;
		if (aArgs != null && aArgs.Length > 0) {
			oListView = aArgs[0];
		}

		// An owner with its own ONRETURNKEYDOWN handles Return. Otherwise Return acts like a
		// double-click.
		if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEYDOWN")){
			VulcanRTFuncs.Functions.Send(new __Usual[]{this.Owner, (__Usual)new __Symbol("ONRETURNKEYDOWN"), oListView});
		}
		else{
			this.ListViewMouseButtonDoubleClick();
		}
		return __Usual._NIL;
	}

	#region Returns

	[ClipperCallingConvention(new string[] { })]
	public override int GetSelectedId(params __Usual[] aArgs) {
		return 0 ;
	}

	public override __Array Items {
		get {
			return this.aItems ;
		}
		// Assigning a new array rebuilds all rows from it at once.
		set {
			this.aItems = value;
			this.RefreshListView();
		}
	}

	#endregion

	public override void PreAdd(ListViewItem oLVI, DBRecord oItem) {
	}

	/// <summary>
	/// Refresh all items in the listview
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void RefreshListView(params __Usual[] aArgs) {
		__Array aItems                        ;
		uint nAll                             ;
		uint nI                               ;
		// This local shadows the field. Every row is deleted and rebuilt, and each record's
		// 1-based array index is passed as its row number.
		aItems = this.aItems;
		nAll = VulcanRTFuncs.Functions.ALen(aItems);
		((ListView)(this.oListView)).DeleteAll();
		for(nI=1; nI<=nAll; nI++) {
			DBRecord oDBRecord;
			ListViewItem oLVI                     ;
			oDBRecord = (DBRecord) __Usual.ToObject(VulcanRTFuncs.Functions.ArrayGet(aItems, nI));
			oLVI = new ListViewItem();
			this._BuildListViewItem(oLVI, oDBRecord, nI);
			// PreAdd runs after the cells are built and before the row is added.
			this.PreAdd(oLVI, oDBRecord);
			((ListView)(oListView)).AddItem(new __Usual[]{(__Usual)oLVI});
		}
		// Sorted once at the end rather than after each row.
		oListView.DoSort();
	}

	/// <summary>
	/// Selects the given dbrecord in the listview
	/// </summary>
	public override void SelectDbRecord(DBRecord oItem) {
		ListViewItem oLVI                     ;
		__Array aSelected                     ;
		uint nCount                           ;
		uint nI                               ;
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem))){
			return;
		}
		// The whole current selection is cleared first, so nothing stays selected if the record
		// has no row.
		aSelected = this.oListView.GetSelectedArray();
		nCount = VulcanRTFuncs.Functions.ALen(aSelected);
		for(nI=1; nI<=nCount; nI++) {
			oLVI = (ListViewItem) __Usual.ToObject(aSelected.__GetElement((int)nI - 1));
			((ListView)(oListView)).SelectItem(new __Usual[]{(__Usual)oLVI.ItemIndex, (__Usual)false});
		}
		oLVI = (ListViewItem) __Usual.ToObject(((ListView)(oListView)).Seek(new __Usual[]{__Usual.op_Implicit(oItem), (__Usual)1}));
		if (VulcanRTFuncs.Functions.Empty((__Usual)oLVI)){
			return;
		}
		oLVI.Focused = true;
		((ListView)(oListView)).SetItemAttributes(new __Usual[]{(__Usual)oLVI});
		((ListView)(oListView)).SelectItem(new __Usual[]{(__Usual)oLVI.ItemIndex});
		((ListView)(oListView)).EnsureVisible(new __Usual[]{(__Usual)oLVI.ItemIndex, (__Usual)false});
		((Control)(this.oListView)).SetFocus();
	}

	/// <summary>
	/// Updates all items in the listview
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override unsafe void UpdateAllItems(params __Usual[] aArgs) {
		__Array aWork                         ;
		uint nCount                           ;
		uint nI                               ;
		aWork = this.aItems;
		nCount = VulcanRTFuncs.Functions.ALen(aWork);
		// Window redrawing is locked during the loop and released with null afterwards. Each
		// record goes through UPDATE, so new records without a row are added and deleted ones are
		// removed.
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
		for(nI=1; nI<=nCount; nI++) {
			this._UpdateItem((DBRecord) __Usual.ToObject(aWork.__GetElement((int)nI - 1)), new __Symbol("UPDATE"));
		}
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
	}

	/// <summary>
	/// Updates the current selected item in the listview
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void UpdateCurrentItem(params __Usual[] aArgs) {
		DBRecord oItem                        ;
		// Skipped when nothing is selected.
		oItem = this.GetSelectedDBRecord();
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem))){
			this._UpdateItem(oItem, new __Symbol("UPDATE"));
		}
	}
}
