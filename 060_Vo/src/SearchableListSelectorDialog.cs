/*
 * A list-selection dialog with a search box and an optional record that was just created. Each
 * edit in the search box seeks the typed text in the list view and selects and focuses the
 * matching item. A subclass's New can store a new record in oNewItem. From then on the selected
 * id, name and field values come from that record instead of from the highlighted row, so a record
 * that is not in the list can still be returned.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

public class SearchableListSelectorDialog : ListSelectorDialog
	{
		protected SearchSLE oSearchSLE;
		protected Project oProject;
		/// <summary>
		/// Record created from within the dialog. When it is not empty, it takes precedence over
		/// the list selection in GetSelectedId, GetSelectedName and GetSelectedValues.
		/// </summary>
		protected DBRecord oNewItem;

		/// <summary>
		/// Symbol of the column that holds the id as text. GetSelectedId parses this column, and
		/// GetSelectedValues compares the requested field against it.
		/// </summary>
		protected __Symbol symIdCol;

		[ClipperCallingConvention(new string[] { "oControlEvent" })]
		public override __Usual EditChange(params __Usual[] a)
		{
			__Usual u;
			// Reads the event's Control property to find which control was edited, so that only
			// changes in the search box start a search.
			u = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(a != null && a.Length > 0 ? a[0] : __Usual._NIL), "Control");
			if (u == __Usual.op_Implicit(oSearchSLE))
			{
				Search();
			}
			return __Usual._NIL;
		}

		public override void FillListView(SQLQuery oQuery)
		{
			// The columns are built before the base class adds rows from the query.
			BuildListView();
			base.FillListView(oQuery);
			return;
		}

		[ClipperCallingConvention(new string[] { })]
		public override int GetSelectedId(params __Usual[] a)
		{
			ListViewItem u;


			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNewItem)))
			{
				return oNewItem.ID;
			}

			u = GetSelectedItem;
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(u)))
			{
				// The id column holds text, so Val converts it: "42" becomes 42. With neither a
				// new item nor a selection the result is 0.
				return (Int32)VulcanRTFuncs.Functions.Val((string)u.GetText(symIdCol));
			}
			return 0;
		}

		[ClipperCallingConvention(new string[] { })]
		public override string GetSelectedName(params __Usual[] a)
		{
			ListViewItem u;

			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNewItem)))
			{
				return oNewItem.Name;
			}

			u = GetSelectedItem;
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(u)))
			{
				return (string)u.GetText(new __Symbol("NAME"));
			}
			return "";
		}

		[ClipperCallingConvention(new string[] { })]
		public override void New(params __Usual[] a)
		{
			// Only logs a message; subclasses override New to create the item.
			Library.Functions.DebugOutput("ERROR: must be overwritten");
			return;
		}

		public override __Array GetSelectedValues(__Symbol sField)
		{

			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNewItem)))
			{
				if (sField == symIdCol)
				{
					// The id is returned as a one-element array holding the id as a string. Fields
					// other than the id and NAME fall through to the base class.
					return new __Array(new __Usual[] { VulcanRTFuncs.Functions.AsString((__Usual)(oNewItem.ID)) });
				}
				if (sField == new __Symbol("NAME"))
				{
					return new __Array(new __Usual[] { oNewItem.Name });
				}
			}

			return base.GetSelectedValues(sField);
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Search(params __Usual[] a)
		{
			ListViewItem oItem;
			// Seeks the search box text in the list view; nothing changes if no item is found.
			oItem = (ListViewItem)__Usual.ToObject(oListView.Seek(new __Usual[5] { oSearchSLE.TextValue, (__Usual)0,   __Usual._NIL, (__Usual)true, (__Usual)true }));
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
			{
				oItem.Selected = true;
				oItem.Focused = true;
				oListView.SetItemAttributes(__Usual.op_Implicit(oItem));
			}
			return __Usual._NIL;
		}

	}
