/*
 * A ListView subclass that sorts by a chosen column, flipping direction on repeat choices and
 * showing a header arrow. Its comparator, SortRule, brings mixed values (descriptors, database
 * records, numbers in strings, dates, logic values) to comparable forms. oSortColumn and lDescend
 * are the shared sort state: SortByColumn sets them and calls DoSort, SortRule reads lDescend, and
 * RemoveSort resets both. Keyboard, focus and sort events go to the owner window only when
 * IsMethod finds the matching method there. The context menu is destroyed when it is replaced or
 * when the control is destroyed.
 */
#pragma warning disable CS0162
#pragma warning disable CS0219
#pragma warning disable CS1030
#pragma warning disable CS1634
#pragma warning disable CS1701
#pragma warning disable CS1702
#pragma warning disable CA1416
#pragma warning disable CS0108
#pragma warning disable CS0114
#pragma warning disable CS0649
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class FastSortListView : ListView {
	/// <summary>
	/// All constructor arguments go unchanged to ListView.
	/// </summary>
	public FastSortListView(params __Usual[] args) : base(args) { }


       /// <summary>
       /// Column of the current sort, null when there is none; SortByColumn compares it by
       /// reference to decide whether to flip direction.
       /// </summary>
       public ListViewColumn oSortColumn;

       /// <summary>
       /// True when sorting descending; read by SortRule and turned into the header arrow flag.
       /// </summary>
       public bool lDescend;

       protected ListView_CompareColumnValues_Delegate sort_delegate;
       
        protected IntPtr ptr_sort_delegate;

		/// <summary>
		/// On gaining focus with nothing selected and no item focused, selects and focuses item 1
		/// so keyboard navigation has a starting row; the owner's LISTVIEWFOCUSCHANGED runs on both
		/// gain and loss, before the base handler.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oFocusChangeEvent" })]
		public override __Usual FocusChange(params __Usual[] _kwargs) {
			__Usual oFocusChangeEvent = default(__Usual);
			if (_kwargs != null && _kwargs.Length > 0) {
				oFocusChangeEvent = _kwargs[0];
			}
			__Usual RetVal;
			ListViewItem oLVI;
			ListView o;
			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oFocusChangeEvent), "gotFocus")) {
				o = (ListView)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oFocusChangeEvent), "Window"));
				if (!VulcanRTFuncs.Functions.Empty(new __Usual((object)o))) {
					// Scans every item for one already focused; if one is found, the current focus
					// is left as it is.
					if (__Usual.__InexactEquals(o.GetSelectedItem(), __Usual._NIL)) {
						__Array aItems = (__Array)o.GetAllItems();
						bool lFocused = false;
						uint nItems = VulcanRTFuncs.Functions.ALen(aItems);
						for (uint i = 1; i <= nItems; i++) {
							oLVI = (ListViewItem)__Usual.ToObject(aItems.__GetElement(checked((int)i - 1)));
							if (oLVI.Focused) {
								lFocused = true;
								break;
							}
						}
						if (!lFocused) {
							// Item numbers are 1-based, so 1 is the top row.
							o.SelectItem((__Usual)1, (__Usual)true);
							oLVI = (ListViewItem)__Usual.ToObject(o.GetSelectedItem());
							if (new __Usual((object)oLVI) != __Usual._NIL) {
								oLVI.Focused = (__Usual)true;
								o.SetItemAttributes(new __Usual((object)oLVI));
							}
						}
					}
				}
			}
			if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "LISTVIEWFOCUSCHANGED")) {
				VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("LISTVIEWFOCUSCHANGED"), new __Usual((object)this), oFocusChangeEvent);
			}
			RetVal = base.FocusChange(oFocusChangeEvent);
			return RetVal;
		}

		public override __Usual ContextMenu {
			set {
				// Only a non-null replacement destroys the old menu; assigning null just clears
				// it. The inner assignment of null re-enters this setter, skips the destroy
				// branch, and clears the base value.
				if (value != new __Usual((object)null) && this.ContextMenu != new __Usual((object)null)) {
					VulcanRTFuncs.Functions.__InternalSend(this.ContextMenu, "Destroy", new __Usual[0]);
					this.ContextMenu = new __Usual((object)null);
				}
				base.ContextMenu = value;
			}
		}

		/// <summary>
		/// Walks columns 1 to ColumnCount and skips any column GetColumn returns as empty.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override void Autosize(params __Usual[] _kwargs) {
			ListViewColumn oLVColumn;
			for (uint i = 1; !((__Usual)i > ColumnCount); i++) {
				oLVColumn = (ListViewColumn)__Usual.ToObject(this.GetColumn((__Usual)i));
				if (!VulcanRTFuncs.Functions.Empty(new __Usual((object)oLVColumn))) {
					this.AutoSizeColumn(oLVColumn);
				}
			}
		}

		public override unsafe void AutoSizeColumn(ListViewColumn oCol) {
			// -2 is the Win32 width value that sizes a column to fit both its header text and its
			// contents.
			const short LVSCW_AUTOSIZE_USEHEADER = -2;
			if (VulcanRTFuncs.Functions.Empty(new __Usual((object)oCol))) {
				return;
			}
			// The symbol index is 1-based and the Win32 index 0-based; an index of 0 makes the
			// checked subtraction throw OverflowException.
			int dwIndex = checked((int)(__GetColumnIndexFromSymbol((__Symbol)oCol.NameSym) - 1u));
			VulcanVOWin32APILibrary.Functions.ListView_SetColumnWidth(this.Handle(), dwIndex, LVSCW_AUTOSIZE_USEHEADER);
		}
		
		/// <summary>
		/// Routes the Return key to the owner's ONRETURNKEYDOWN (on WM_GETDLGCODE and WM_KEYDOWN)
		/// or ONRETURNKEY (on WM_KEYUP) and returns 1, which skips base.Dispatch. Other key presses
		/// and releases go to ONKEYDOWN or ONKEY with the key code and then on to the base handler.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual Dispatch(params __Usual[] _kwargs) {
			const uint WM_GETDLGCODE = 0x0087;
			const uint WM_KEYDOWN = 0x0100;
			const uint WM_KEYUP = 0x0101;
			const uint VK_RETURN = 13;
			const uint VK_F1 = 112;
			const uint VK_APPS = 93;
			const int VK_SHIFT = 16;
			__Usual oEvent = default(__Usual);
			if (_kwargs != null && _kwargs.Length > 0) {
				oEvent = _kwargs[0];
			}
			__Usual RetVal;

			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual)WM_GETDLGCODE) {
				if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual)VK_RETURN && VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEYDOWN")) {
					VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("ONRETURNKEYDOWN"), new __Usual((object)this));
					return (__Usual)1;
				}
			}

			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual)WM_KEYDOWN) {
				if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual)VK_RETURN && VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEYDOWN")) {
					VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("ONRETURNKEYDOWN"), new __Usual((object)this));
					return (__Usual)1;
				}
				if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "ONKEYDOWN")) {
					VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("ONKEYDOWN"), new __Usual((object)this), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "wParam"));
				}
			} else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual)WM_KEYUP) {
				if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual)VK_RETURN && VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEY")) {
					VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("ONRETURNKEY"), new __Usual((object)this));
					return (__Usual)1;
				}
				// GetKeyState is negative while the key is held, so Shift+F1 or the Apps key on
				// release opens the context menu as a popup at the control, and these keys then do
				// not reach ONKEY.
				if ((VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "wPARAM") == (__Usual)VK_F1 && VulcanVOWin32APILibrary.Functions.GetKeyState(VK_SHIFT) < 0) || VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual)VK_APPS) {
					if (this.ContextMenu != new __Usual((object)null)) {
						VulcanRTFuncs.Functions.__InternalSend(this.ContextMenu, "ShowAsPopup", new __Usual[] { new __Usual((object)this) });
					}
				} else {
					if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "ONKEY")) {
						VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("ONKEY"), new __Usual((object)this), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "wParam"));
					}
				}
			}

			// Every message not consumed above, including key messages just forwarded to the
			// owner, still reaches the base handler.
			RetVal = base.Dispatch(oEvent);
			return RetVal;
		}

		/// <summary>
		/// Starts GetNextItem at 0, then passes each found item's ItemIndex as the start of the
		/// next call until no item comes back, keeping items whose Checked state equals lChecked.
		/// </summary>
		public override __Array GetCheckedArray(bool lChecked) {
			__Array ret;
			__Array aItems = VulcanRTFuncs.Functions.ArrayBuild();
			ListViewItem oLVI;
			oLVI = (ListViewItem)__Usual.ToObject(this.GetNextItem((__Usual)0u, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)false));
			while (oLVI != null) {
				if (oLVI.Checked == (__Usual)lChecked) {
					VulcanRTFuncs.Functions.AAdd(aItems, new __Usual((object)oLVI));
				}
				uint dwPos = (uint)oLVI.ItemIndex;
				oLVI = (ListViewItem)__Usual.ToObject(this.GetNextItem((__Usual)0u, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)false, (__Usual)dwPos));
			}
			ret = aItems;
			return ret;
		}

		/// <summary>
		/// Same walk as GetCheckedArray but with true as the fifth GetNextItem argument, and every
		/// returned item is kept.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override __Array GetSelectedArray(params __Usual[] _kwargs) {
			__Array RetVal;
			__Array aItems = VulcanRTFuncs.Functions.ArrayBuild();
			ListViewItem oLVI;
			oLVI = (ListViewItem)__Usual.ToObject(this.GetNextItem((__Usual)0u, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)true));
			while (oLVI != null) {
				VulcanRTFuncs.Functions.AAdd(aItems, new __Usual((object)oLVI));
				uint dwPos = (uint)oLVI.ItemIndex;
				oLVI = (ListViewItem)__Usual.ToObject(this.GetNextItem((__Usual)0u, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)true, (__Usual)dwPos));
			}
			RetVal = aItems;
			return RetVal;
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Destroy(params __Usual[] _kwargs) {
			__Usual RetVal;

			// The menu is destroyed and the reference cleared before base.Destroy, so it is not
			// left behind with the control.
			if (this.ContextMenu != new __Usual((object)null)) {
				VulcanRTFuncs.Functions.__InternalSend(this.ContextMenu, "Destroy", new __Usual[0]);
				this.ContextMenu = new __Usual((object)null);
			}

			RetVal = base.Destroy();
			return RetVal;
		}

		/// <summary>
		/// Takes a ListViewColumn or a column number, NIL meaning column 1. Example: choosing
		/// column 2 first calls RemoveSort and sorts ascending; choosing it again sorts descending,
		/// and a third time ascending again; switching to column 3 starts ascending.
		/// lForceDescending sets descending regardless.
		/// </summary>
		public override void SortByColumn(__Usual xLVColumn, bool lForceDescending) {
			ListViewColumn oLVColumn;
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(xLVColumn, "LISTVIEWCOLUMN")) {
				oLVColumn = (ListViewColumn)__Usual.ToObject(xLVColumn);
			} else {
				VulcanRTFuncs.Functions.Default(ref xLVColumn, (__Usual)1);
				oLVColumn = (ListViewColumn)__Usual.ToObject(this.GetColumn(xLVColumn));
			}

			// The flip must come before RemoveSort, which resets lDescend; RemoveSort runs only on
			// a column change, so a repeat choice keeps the flipped value.
			if ((object)oLVColumn == (object)this.oSortColumn) {
				lDescend = !lDescend;
			}

			if ((object)oLVColumn != (object)this.oSortColumn) {
				this.RemoveSort();
			}
			if (lForceDescending) {
				this.lDescend = true;
			}

			uint dwSortColumn = __GetColumnIndexFromSymbol((__Symbol)oLVColumn.NameSym);
			// With an index of 0 the selected column, header arrow and owner SAVESORTORDER call
			// are skipped, but the column is still stored and sorted.
			if (dwSortColumn != 0) {
				SetSelectedColumn((__Usual)dwSortColumn);
				// The values 0x0200 and 0x0400 are the header sort-down and sort-up arrow flags,
				// so the arrow follows lDescend.
				uint dwFlags = this.lDescend ? 0x0200u : 0x0400u;
				this.SetSortColumn(dwSortColumn, dwFlags);
				if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "SAVESORTORDER")) {
					// The owner receives the column's name symbol and the direction.
					VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("SAVESORTORDER"), oLVColumn.NameSym, (__Usual)this.lDescend);
				}
			}
			this.oSortColumn = oLVColumn;
			this.DoSort();
		}

	    public override void RemoveSort() {
			if (!VulcanRTFuncs.Functions.Empty(new __Usual((object)this.oSortColumn))) {
				uint dwSortColumn = __GetColumnIndexFromSymbol((__Symbol)oSortColumn.NameSym);
				if (dwSortColumn != 0) {
					this.SetSortColumn(dwSortColumn, 0xF0FFu);
				}
			}
			// Resetting the direction means the next column sorted starts ascending.
			this.lDescend = false;
			this.oSortColumn = null;
		}

		/// <summary>
		/// Returns 1, -1 or 0 for ascending order, reversed when lDescend is set. Values are first
		/// normalized: empties become a space, descriptors their Name, records a value fetched from
		/// the owner, strings a number when the other side is numeric, dates a DToS string, and
		/// logic values a string.
		/// </summary>
		[ClipperCallingConvention(new string[] { "xVal1", "xVal2" })]
		public override __Usual SortRule(params __Usual[] _kwargs) {
			__Usual xVal1 = default(__Usual);
			__Usual xVal2 = default(__Usual);
			if (_kwargs != null && _kwargs.Length > 0) {
				xVal1 = _kwargs[0];
				if (_kwargs.Length > 1) {
					xVal2 = _kwargs[1];
				}
			}
			__Usual RetVal;
			if (VulcanRTFuncs.Functions.Empty(xVal1)) {
				// Empty also matches 0 and false, so these become a space too; e.g. 0 against 5
				// turns into " " against 5, then Val(" ") gives 0 and the ascending result is -1.
				xVal1 = (__Usual)" ";
			}
			if (VulcanRTFuncs.Functions.Empty(xVal2)) {
				xVal2 = (__Usual)" ";
			}
			if (VulcanRTFuncs.Functions.IsObject(xVal1) && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xVal1), "LISTITEMDESC")) {
				xVal1 = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xVal1), "Name");
			}
			if (VulcanRTFuncs.Functions.IsObject(xVal2) && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xVal2), "LISTITEMDESC")) {
				xVal2 = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xVal2), "Name");
			}
			// For DBRECORDLISTWINDOW2 owners the record value comes from _GETDBRECORDVAL with the
			// first element of the owner's Columns array; for DBRECORDLISTWINDOW owners from
			// GETDBRECORDVAL with column 1.
			if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(this.Owner), "DBRECORDLISTWINDOW2")) {
				if (VulcanRTFuncs.Functions.IsObject(xVal1) && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xVal1), "DBRECORD")) {
					xVal1 = VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("_GETDBRECORDVAL"), xVal1, ((__Array)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Owner), "Columns")).__GetElement(0), (__Usual)0);
				}
				if (VulcanRTFuncs.Functions.IsObject(xVal2) && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xVal2), "DBRECORD")) {
					xVal2 = VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("_GETDBRECORDVAL"), xVal2, ((__Array)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Owner), "Columns")).__GetElement(0), (__Usual)0);
				}
			} else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(this.Owner), "DBRECORDLISTWINDOW")) {
				if (VulcanRTFuncs.Functions.IsObject(xVal1) && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xVal1), "DBRECORD")) {
					xVal1 = VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("GETDBRECORDVAL"), xVal1, (__Usual)1);
				}
				if (VulcanRTFuncs.Functions.IsObject(xVal2) && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xVal2), "DBRECORD")) {
					xVal2 = VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("GETDBRECORDVAL"), xVal2, (__Usual)1);
				}
			}
			// If either side is numeric, a string on the other side goes through Val, so "10"
			// against 9 compares as 10 against 9 and returns 1 ascending instead of a string
			// comparison.
			if (VulcanRTFuncs.Functions.IsNumeric(xVal1) || VulcanRTFuncs.Functions.IsNumeric(xVal2)) {
				if (VulcanRTFuncs.Functions.IsString(xVal1)) {
					xVal1 = VulcanRTFuncs.Functions.Val((string)xVal1);
				}
				if (VulcanRTFuncs.Functions.IsString(xVal2)) {
					xVal2 = VulcanRTFuncs.Functions.Val((string)xVal2);
				}
			}
			// DToS yields YYYYMMDD text, so dates order chronologically when compared as strings.
			if (VulcanRTFuncs.Functions.IsDate(xVal1)) {
				xVal1 = (__Usual)VulcanRTFuncs.Functions.DToS((__VODate)xVal1);
			}
			if (VulcanRTFuncs.Functions.IsDate(xVal2)) {
				xVal2 = (__Usual)VulcanRTFuncs.Functions.DToS((__VODate)xVal2);
			}
			// CompareTo is used only when both values are System.DateTime, with the operands
			// swapped for descending.
			if (VulcanRTFuncs.Functions.__InternalSend(xVal1, "GetType", new __Usual[0]) == new __Usual((object)typeof(System.DateTime))
				&& VulcanRTFuncs.Functions.__InternalSend(xVal2, "GetType", new __Usual[0]) == new __Usual((object)typeof(System.DateTime))) {
				System.DateTime datetime1 = (System.DateTime)__Usual.ToObject(xVal1);
				System.DateTime datetime2 = (System.DateTime)__Usual.ToObject(xVal2);
				if (lDescend) {
					RetVal = (__Usual)datetime2.CompareTo(datetime1);
				} else {
					RetVal = (__Usual)datetime1.CompareTo(datetime2);
				}
			} else {
				// Only a true value can reach here, since false was already turned into a space by
				// the Empty check above.
				if (VulcanRTFuncs.Functions.IsLogic(xVal1)) {
					xVal1 = (__Usual)VulcanRTFuncs.Functions.AsString(xVal1);
				}
				if (VulcanRTFuncs.Functions.IsLogic(xVal2)) {
					xVal2 = (__Usual)VulcanRTFuncs.Functions.AsString(xVal2);
				}
				// Descending swaps the signs: "b" against "a" returns 1 ascending and -1
				// descending; equal values fall through to 0.
				if (lDescend) {
					if (xVal1 < xVal2) {
						return (__Usual)1;
					} else if (xVal1 > xVal2) {
						return (__Usual)(-1);
					}
				} else {
					if (xVal1 > xVal2) {
						return (__Usual)1;
					} else if (xVal1 < xVal2) {
						return (__Usual)(-1);
					}
				}
				return (__Usual)0;
			}
			// RetVal is set only by the DateTime branch; every other path has already returned.
			return RetVal;
		}
}
