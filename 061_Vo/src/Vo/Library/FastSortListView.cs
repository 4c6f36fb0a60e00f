/*
 * Extends a list view so that clicking a column header sorts by that column, and clicking the same
 * header again reverses the order. It forwards focus changes and key presses to the owner window's
 * handler methods, but only when the owner defines them. oSortColumn and lDescend hold the sort
 * state: SortByColumn and RemoveSort update it, and SortRule reads lDescend on every comparison,
 * so it must be set before DoSort runs. SortRule converts both values to comparable forms before
 * comparing them, so a column can hold a mix of empty, numeric, string, date and logical values.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

namespace Vo.Library
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class FastSortListView : ListView
	{
		public FastSortListView(params __Usual[] args) : base(args) { }

		/// <summary>
		/// The row whose first column holds uValue (a list window keeps each row's record there); NIL when none.
		/// </summary>
		public virtual __Usual FindByValue(object oValue)
		{
			return this.Seek(new __Usual(oValue), 1);
		}

		/// <summary>
		/// The column currently sorted on; null after RemoveSort, and SortByColumn compares against
		/// it by reference to decide whether to toggle direction.
		/// </summary>
		public ListViewColumn oSortColumn;
		/// <summary>
		/// True when the sort is descending; SortRule reads it to invert the sign of each
		/// comparison result.
		/// </summary>
		public bool lDescend;

		protected ListView_CompareColumnValues_Delegate sort_delegate;
		protected IntPtr ptr_sort_delegate;

		[ClipperCallingConvention(new string[] { "oFocusChangeEvent" })]
		public override __Usual FocusChange(params __Usual[] args)
		{
			__Usual oFocusChangeEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oFocusChangeEvent = args[0];
			}

			// The repair below only runs on the focus-gained event; the owner notification and the
			// base call further down run on every focus change.
			if ((bool)RT.IVarGet(__Usual.ToObject(oFocusChangeEvent), "gotFocus"))
			{
				ListView oListView = (ListView)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oFocusChangeEvent), "Window"));
				if (!RT.Empty(new __Usual((object)oListView)))
				{
					// If no item is selected
					if (__Usual.__InexactEquals(oListView.GetSelectedItem(new __Usual[0]), __Usual._NIL))
					{
						// get all items and search for the one that has the flag Focused set to true
						bool lFocused = false;
						__Array aItems = (__Array)oListView.GetAllItems(new __Usual[0]);
						uint itemCount = RT.ALen(aItems);
						for (uint i = 1; i <= itemCount; i++)
						{
							// The loop counts from 1 to match ALen, while __GetElement is
							// zero-based, hence i - 1.
							ListViewItem oListItem = (ListViewItem)__Usual.ToObject(aItems.__GetElement((int)i - 1));
							if ((bool)oListItem.Focused)
							{
								lFocused = true;
								break;
							}
						}

						// If none was focused, select the first and set focus on it
						if (!lFocused)
						{
							// If the list is empty, nothing gets selected here; the NIL check on
							// the next line then skips setting the Focused flag.
							oListView.SelectItem(new __Usual[] { (__Usual)1, (__Usual)true });
							ListViewItem oSelectedItem = (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem(new __Usual[0]));
							if (new __Usual((object)oSelectedItem) != __Usual._NIL)
							{
								oSelectedItem.Focused = (__Usual)true;
								// Setting Focused only changes the item object, so
								// SetItemAttributes is needed to apply the change to the control.
								oListView.SetItemAttributes(new __Usual[] { new __Usual((object)oSelectedItem) });
							}
						}
					}
				}
			}

			if (RT.IsMethod(__Usual.ToObject(this.Owner), "LISTVIEWFOCUSCHANGED"))
			{
				RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("LISTVIEWFOCUSCHANGED"), new __Usual((object)this), oFocusChangeEvent });
			}

			return base.FocusChange(new __Usual[] { oFocusChangeEvent });
		}

		public override __Usual ContextMenu
		{
			set
			{
				// The recursive assignment of null re-enters this setter with a null value, which
				// skips this branch and clears the base property before the new menu is stored.
				// Assigning null directly never destroys the old menu.
				if (value != new __Usual((object)null) && this.ContextMenu != new __Usual((object)null))
				{
					RT.__InternalSend(this.ContextMenu, "Destroy", new __Usual[0]);
					this.ContextMenu = new __Usual((object)null);
				}
				base.ContextMenu = value;
			}
		}

		// Always auto size the columns based on their content
		[ClipperCallingConvention(new string[] { })]
		public override void Autosize(params __Usual[] args)
		{
			// Columns are numbered from 1 to ColumnCount inclusive; empty slots are skipped.
			for (uint nColumn = 1; !((__Usual)nColumn > ColumnCount); nColumn++)
			{
				ListViewColumn oLVColumn = (ListViewColumn)__Usual.ToObject(this.GetColumn(new __Usual[] { (__Usual)nColumn }));
				if (!RT.Empty(new __Usual((object)oLVColumn)))
				{
					AutoSizeColumn(oLVColumn);
				}
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Array GetSelectedArray(params __Usual[] args)
		{
			// If no item is selected, the loop below never runs and an empty array is returned.
			__Array oVOArray = RT.ArrayBuild();

			// find the first selected item in the list
			ListViewItem oLVItem = (ListViewItem)__Usual.ToObject(this.GetNextItem(new __Usual[] { (__Usual)0u, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)true }));
			while (oLVItem != null)
			{
				// add the selected item to the VO Array
				RT.AAdd(oVOArray, new __Usual((object)oLVItem));

				// next selected item must have an index greater than this one
				uint cItemIndex = (uint)oLVItem.ItemIndex;

				// find the next selected item in the list
				oLVItem = (ListViewItem)__Usual.ToObject(this.GetNextItem(new __Usual[] { (__Usual)0u, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)true, (__Usual)cItemIndex }));
			}
			return oVOArray;
		}

		public override unsafe void AutoSizeColumn(ListViewColumn oCol)
		{
			const short LVSCW_AUTOSIZE_USEHEADER = -2;

			if (RT.Empty(new __Usual((object)oCol)))
			{
				return;
			}
			// The column index from __GetColumnIndexFromSymbol is 1-based, and the native call
			// needs a 0-based one. An unknown column yields 0, and 0 - 1 inside checked throws
			// OverflowException.
			int index = checked((int)(__GetColumnIndexFromSymbol((__Symbol)oCol.NameSym) - 1u));
			Win32.ListView_SetColumnWidth(this.Handle(new __Usual[0]), index, LVSCW_AUTOSIZE_USEHEADER);
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual Dispatch(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oEvent = args[0];
			}
			object oEventObject = __Usual.ToObject(oEvent);

			// WM_GETDLGCODE
			if (RT.IVarGet(oEventObject, "Message") == (__Usual)135u)
			{
				// Returning 1 for Enter marks the event as handled and skips base.Dispatch; other
				// keys, or an owner without ONRETURNKEYDOWN, fall through.
				if (RT.IVarGet(oEventObject, "wParam") == (__Usual)13u && RT.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEYDOWN"))
				{
					RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ONRETURNKEYDOWN"), new __Usual((object)this) });
					return (__Usual)1;
				}
			}

			// WM_KEYDOWN
			if (RT.IVarGet(oEventObject, "Message") == (__Usual)256u)
			{
				if (RT.IVarGet(oEventObject, "wParam") == (__Usual)13u && RT.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEYDOWN"))
				{
					RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ONRETURNKEYDOWN"), new __Usual((object)this) });
					return (__Usual)1;
				}
				// Non-Enter keys, or Enter when the owner has no ONRETURNKEYDOWN, go to ONKEYDOWN,
				// and the event still reaches base.Dispatch.
				if (RT.IsMethod(__Usual.ToObject(this.Owner), "ONKEYDOWN"))
				{
					RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ONKEYDOWN"), new __Usual((object)this), RT.IVarGet(oEventObject, "wParam") });
				}
			}
			// WM_KEYUP
			else if (RT.IVarGet(oEventObject, "Message") == (__Usual)257u)
			{
				if (RT.IVarGet(oEventObject, "wParam") == (__Usual)13u && RT.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEY"))
				{
					RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ONRETURNKEY"), new __Usual((object)this) });
					return (__Usual)1;
				}

				// Shift+F10 or the context menu key
				if ((RT.IVarGet(oEventObject, "wPARAM") == (__Usual)112u && Win32.GetKeyState(16) < 0) || RT.IVarGet(oEventObject, "wParam") == (__Usual)93u)
				{
					if (this.ContextMenu != new __Usual((object)null))
					{
						RT.__InternalSend(this.ContextMenu, "ShowAsPopup", new __Usual[] { new __Usual((object)this) });
					}
				}
				else if (RT.IsMethod(__Usual.ToObject(this.Owner), "ONKEY"))
				{
					RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ONKEY"), new __Usual((object)this), RT.IVarGet(oEventObject, "wParam") });
				}
			}

			return base.Dispatch(new __Usual[] { oEvent });
		}

		public override __Array GetCheckedArray(bool lChecked)
		{
			__Array oVOArray = RT.ArrayBuild();
			// This call passes false where GetSelectedArray passes true, and the loop keeps items
			// whose Checked state equals lChecked. Passing false collects the unchecked items.
			ListViewItem oLVItem = (ListViewItem)__Usual.ToObject(this.GetNextItem(new __Usual[] { (__Usual)0u, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)false }));

			while (oLVItem != null)
			{
				if (oLVItem.Checked == (__Usual)lChecked)
				{
					// add the item to the VO Array
					RT.AAdd(oVOArray, new __Usual((object)oLVItem));
				}

				// next item must have an index greater than this one
				uint cItemIndex = (uint)oLVItem.ItemIndex;

				// find the next item in the list
				oLVItem = (ListViewItem)__Usual.ToObject(this.GetNextItem(new __Usual[] { (__Usual)0u, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)false, (__Usual)cItemIndex }));
			}
			return oVOArray;
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Destroy(params __Usual[] args)
		{
			// Errors while destroying the menu are swallowed so that base.Destroy always runs.
			try
			{
				if (this.ContextMenu != new __Usual((object)null))
				{
					RT.__InternalSend(this.ContextMenu, "Destroy", new __Usual[0]);
					this.ContextMenu = new __Usual((object)null);
				}
			}
			catch
			{
			}

			return base.Destroy(new __Usual[0]);
		}

		public override void SortByColumn(__Usual xLVColumn, bool lForceDescending)
		{
			ListViewColumn oNewSortColumn;
			if (RT.IsInstanceOfUsual(xLVColumn, "LISTVIEWCOLUMN"))
			{
				oNewSortColumn = (ListViewColumn)__Usual.ToObject(xLVColumn);
			}
			else
			{
				// A non-column argument is treated as a column index, and NIL defaults to column
				// 1.
				RT.Default(ref xLVColumn, (__Usual)1);
				oNewSortColumn = (ListViewColumn)__Usual.ToObject(GetColumn(new __Usual[] { xLVColumn }));
			}
			// Example: the first click on column 2 finds oSortColumn null, so RemoveSort resets to
			// ascending. A second click on column 2 matches and flips to descending; a click on
			// column 3 resets to ascending again.
			if ((object)oNewSortColumn == (object)oSortColumn)
			{
				// if we are sorting the same column twice flip descend
				lDescend = !lDescend;
			}
			if ((object)oNewSortColumn != (object)oSortColumn)
			{
				// if we are sorting a new column - remove the old sort
				RemoveSort();
			}

			// Forcing descending overrides the toggle above.
			if (lForceDescending)
			{
				lDescend = true;
			}

			uint dwSortColumn = __GetColumnIndexFromSymbol((__Symbol)oNewSortColumn.NameSym);
			// An index of 0 means the column was not found. The header marker and SAVESORTORDER
			// are then skipped, but the column is still stored and DoSort still runs.
			if (dwSortColumn != 0u)
			{
				SetSelectedColumn(new __Usual[] { (__Usual)dwSortColumn });

				uint forceValue;
				// The direction chooses which value SetSortColumn receives: 512 when descending,
				// 1024 when ascending.
				if (lDescend)
				{
					forceValue = 512u;
				}
				else
				{
					forceValue = 1024u;
				}

				SetSortColumn(dwSortColumn, forceValue);

				if (RT.IsMethod(__Usual.ToObject(this.Owner), "SAVESORTORDER"))
				{
					RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("SAVESORTORDER"), oNewSortColumn.NameSym, (__Usual)lDescend });
				}
			}

			oSortColumn = oNewSortColumn;
			DoSort();
		}

		[ClipperCallingConvention(new string[] { "xVal1", "xVal2" })]
		public override __Usual SortRule(params __Usual[] args)
		{
			__Usual xVal1 = default(__Usual);
			__Usual xVal2 = default(__Usual);
			if (args != null && args.Length > 0)
			{
				xVal1 = args[0];
				if (args.Length > 1)
				{
					xVal2 = args[1];
				}
			}

			// Every empty value becomes a single space, including numeric 0, which Empty also
			// treats as empty. If the other value is numeric, the block at 352 turns " " back into
			// 0 through Val.
			if (RT.Empty(xVal1)) { xVal1 = (__Usual)" "; }
			if (RT.Empty(xVal2)) { xVal2 = (__Usual)" "; }

			// List item descriptors are compared by their Name.
			if (RT.IsObject(xVal1) && RT.IsInstanceOf(__Usual.ToObject(xVal1), "LISTITEMDESC"))
			{
				xVal1 = RT.IVarGet(__Usual.ToObject(xVal1), "Name");
			}
			if (RT.IsObject(xVal2) && RT.IsInstanceOf(__Usual.ToObject(xVal2), "LISTITEMDESC"))
			{
				xVal2 = RT.IVarGet(__Usual.ToObject(xVal2), "Name");
			}

			// The DBRECORDLISTWINDOW2 test comes first. For a record in that window, the value
			// comes from the owner's first column via _GETDBRECORDVAL; the other window type uses
			// GETDBRECORDVAL with column 1.
			if (RT.IsInstanceOf(__Usual.ToObject(this.Owner), "DBRECORDLISTWINDOW2"))
			{
				// if multi-line on, return 1st line
				if (RT.IsObject(xVal1) && RT.IsInstanceOf(__Usual.ToObject(xVal1), "DBRECORD"))
				{
					__Usual firstColumn = ((__Array)RT.IVarGet(__Usual.ToObject(this.Owner), "Columns")).__GetElement(0);
					xVal1 = RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("_GETDBRECORDVAL"), xVal1, firstColumn, (__Usual)0 });
				}
				if (RT.IsObject(xVal2) && RT.IsInstanceOf(__Usual.ToObject(xVal2), "DBRECORD"))
				{
					__Usual firstColumn = ((__Array)RT.IVarGet(__Usual.ToObject(this.Owner), "Columns")).__GetElement(0);
					xVal2 = RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("_GETDBRECORDVAL"), xVal2, firstColumn, (__Usual)0 });
				}
			}
			else if (RT.IsInstanceOf(__Usual.ToObject(this.Owner), "DBRECORDLISTWINDOW"))
			{
				// if multi-line on, return 1st line
				if (RT.IsObject(xVal1) && RT.IsInstanceOf(__Usual.ToObject(xVal1), "DBRECORD"))
				{
					xVal1 = RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("GETDBRECORDVAL"), xVal1, (__Usual)1 });
				}
				if (RT.IsObject(xVal2) && RT.IsInstanceOf(__Usual.ToObject(xVal2), "DBRECORD"))
				{
					xVal2 = RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("GETDBRECORDVAL"), xVal2, (__Usual)1 });
				}
			}

			// If either side is numeric, a string on the other side is converted with Val, so "12"
			// compared with 3 compares 12 with 3.
			if (RT.IsNumeric(xVal1) || RT.IsNumeric(xVal2))
			{
				if (RT.IsString(xVal1))
				{
					xVal1 = RT.Val((string)xVal1);
				}
				if (RT.IsString(xVal2))
				{
					xVal2 = RT.Val((string)xVal2);
				}
			}
			// DToS gives YYYYMMDD strings, whose text order matches date order.
			if (RT.IsDate(xVal1))
			{
				xVal1 = (__Usual)RT.DToS((__VODate)xVal1);
			}
			if (RT.IsDate(xVal2))
			{
				xVal2 = (__Usual)RT.DToS((__VODate)xVal2);
			}

			if (RT.__InternalSend(xVal1, "GetType", new __Usual[0]) == new __Usual((object)typeof(DateTime)))
			{
				DateTime dateTime1 = (DateTime)__Usual.ToObject(xVal1);
				// The "u" format, yyyy-MM-dd HH:mm:ssZ, also sorts correctly as text.
				xVal1 = (__Usual)dateTime1.ToString("u");
			}
			if (RT.__InternalSend(xVal2, "GetType", new __Usual[0]) == new __Usual((object)typeof(DateTime)))
			{
				DateTime dateTime2 = (DateTime)__Usual.ToObject(xVal2);
				xVal2 = (__Usual)dateTime2.ToString("u");
			}

			if (RT.IsLogic(xVal1))
			{
				xVal1 = (__Usual)RT.AsString(xVal1);
			}
			if (RT.IsLogic(xVal2))
			{
				xVal2 = (__Usual)RT.AsString(xVal2);
			}

			try
			{
				// Descending swaps the signs: with lDescend set, comparing 5 with 9 returns 1
				// instead of -1.
				if (lDescend)
				{
					if (xVal1 < xVal2) { return (__Usual)1; }
					if (xVal1 > xVal2) { return (__Usual)(-1); }
					return (__Usual)0;
				}
				else
				{
					if (xVal1 > xVal2) { return (__Usual)1; }
					if (xVal1 < xVal2) { return (__Usual)(-1); }
					return (__Usual)0;
				}
			}
			catch (Exception)
			{
			}
			return (__Usual)0;
		}

		// Resets lDescend to false so that clicking the column a second time shows the correct sort direction
		public override void RemoveSort()
		{
			if (!RT.Empty(new __Usual((object)oSortColumn)))
			{
				// The previous column's header value is changed only when its index resolves; the
				// state below is reset in every case.
				uint dwSortColumn = __GetColumnIndexFromSymbol((__Symbol)oSortColumn.NameSym);
				if (dwSortColumn != 0u)
				{
					SetSortColumn(dwSortColumn, 61695u);
				}
			}

			this.lDescend = false;
			this.oSortColumn = null;
		}
	}
}
