/*
 * Shows a resizable dialog with a list view above an OK/Cancel row and returns the row or rows the
 * user picks. Callers set the column field, caption and width arrays, call BuildListView,
 * optionally turn on CheckBoxes and set CheckBoxValueField, then fill the rows from a QueryResult
 * or an SQLQuery. Without check boxes, OK or a double-click stores the highlighted item and ends
 * the dialog with 1. With check boxes, OK collects every checked item and its first-column value
 * into two shared arrays, which the GetSelected… members then read or join into strings.
 */
using System.Data;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using soltaDex.edmiCOM;

namespace Vo.Library
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ListSelectorDialog : ResizableDialog
	{
		/// <summary>
		/// VO's Init (owner, project [, width, height]; 400 x 500 when not given): the list view above the
		/// OK/Cancel row (OKButton, CancelButton). The columns are the caller's (ListViewColumFields/Names/Width,
		/// then BuildListView); nothing is selected yet.
		/// </summary>
		public ListSelectorDialog(params __Usual[] args) : base(args)
		{
			// Subclasses pass their own arguments after the project (014's StandardRoomSelectorDialog: flags):
			// only numbers there are a size.
			int nWidth = args != null && args.Length > 2 && args[2].IsNumeric ? (int)args[2] : 400;
			// The list view fills the dialog below y = 40, and both buttons sit in the top row.
			// With the default width of 400, OK is at x = 210 and Cancel at x = 300; each is 80
			// wide, so Cancel ends 20 pixels from the right edge.
			int nHeight = args != null && args.Length > 3 && args[3].IsNumeric ? (int)args[3] : 500;
			this.Size = new Dimension(nWidth, nHeight);
			// Starting with empty arrays means BuildListView adds no columns and the selection
			// getters return empty arrays until the caller supplies data or OK runs.
			aListViewColumFields = new __Array();
			aListViewColumNames = new __Array();
			aListViewColumWidth = new __Array();
			aSelectedValues = new __Array();
			aSelectedItems = new __Array();
			oListView = new FastSortListView(this, 100, new Point(0, 40), new Dimension(nWidth, nHeight - 40));
			oListView.Show();
			oOkButton = new PushButton(this, 1, new Point(nWidth - 190, 9), new Dimension(80, 20));
			// The label symbols match the OKButton and CancelButton methods below.
			oOkButton.HyperLabel = new HyperLabel(new __Symbol("OKBUTTON"), Languages.Language.GetLang("LANG_OK"));
			oOkButton.Show();
			oCancelButton = new PushButton(this, 2, new Point(nWidth - 100, 9), new Dimension(80, 20));
			oCancelButton.HyperLabel = new HyperLabel(new __Symbol("CANCELBUTTON"), Languages.Language.GetLang("LANG_CANCEL"));
			oCancelButton.Show();
		}

		/// <summary>
		/// Single-select result: OKButton writes it through SetSelectedItem, and GetSelectedItem
		/// returns it; it stays null until then.
		/// </summary>
		protected FastSortListView oListView;
		protected ListViewItem oListViewItem;
		protected PushButton oOkButton;
		protected PushButton oCancelButton;
		protected __Array aListViewColumFields;
		protected __Array aListViewColumNames;
		protected __Array aListViewColumWidth;
		/// <summary>
		/// Mirrors the list view's check-box state and chooses the mode that OKButton and the
		/// double-click handler follow.
		/// </summary>
		protected bool lCheckboxes;
		/// <summary>
		/// Values and items hold the checked rows' first-column values and the rows themselves;
		/// OKButton rebuilds both on each click in check-box mode.
		/// </summary>
		protected __Array aSelectedValues;
		protected __Array aSelectedItems;
		/// <summary>
		/// Name of the query field whose value sets each row's checked state during a fill; left
		/// empty, rows are added unchecked.
		/// </summary>
		protected string cCheckBoxValueField;

		/// <summary>
		/// Sets the checked flag of every item to l, only when the list shows check boxes and has
		/// at least one column. Items are addressed from 1, empty ones are skipped, and each change
		/// is written back through SetItemAttributes.
		/// </summary>
		public virtual void _SelectAll(bool l)
		{
			ListView oLst;
			uint i;
			uint uiItems;
			ListViewItem oItm;

			oLst = oListView;
			if ((bool)oLst.CheckBoxes && !(oLst.ColumnCount == (__Usual)0))
			{
				uiItems = (uint)oLst.ItemCount;
				for (i = 1; i <= uiItems; i++)
				{
					oItm = (ListViewItem)__Usual.ToObject(oLst.GetItemAttributes((__Usual)i));
					if (!VulcanRTFuncs.Functions.Empty(oItm))
					{
						oItm.Checked = l;
						oLst.SetItemAttributes(oItm);
					}
				}
			}
		}

		public virtual ListViewItem GetSelectedItem
		{
			get
			{
				return oListViewItem;
			}
		}

		/// <summary>
		/// Returns the checked rows' values, the same array as GetSelectedItems, filled by OKButton
		/// in check-box mode.
		/// </summary>
		public virtual __Array SelectedItems
		{
			get
			{
				return aSelectedValues;
			}
		}

		////[ ListViewMouseButtonDoubleClick ]////////////////////////////////////
		[ClipperCallingConvention(new string[] { "oListViewMouseEvent" })]
		public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] args)
		{
			__Usual uiWParam = default(__Usual);
			if (args != null && args.Length > 0)
			{
				uiWParam = args[0];
			}

			base.ListViewMouseButtonDoubleClick(uiWParam);

			// Without check boxes, a double-click acts as OK. With them, it toggles the
			// highlighted row's check and writes it back, leaving the dialog open.
			if (!lCheckboxes)
			{
				OKButton();
			}
			else
			{
				ListViewItem oItm = (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem());
				if (!VulcanRTFuncs.Functions.Empty(oItm))
				{
					if (oItm.Checked)
					{
						oItm.Checked = false;
					}
					else
					{
						oItm.Checked = true;
					}
					oListView.SetItemAttributes(oItm);
				}
			}

			return __Usual._NIL;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void BuildListView(params __Usual[] args)
		{
			// Adds one column per caption, reading the field and width arrays at the same index,
			// so both need at least as many elements as the names array. The field string becomes
			// the column's NameSym, which both fill methods use to look up query fields.
			uint uNames = VulcanRTFuncs.Functions.ALen(aListViewColumNames);
			ListViewColumn oLVC;
			for (uint i = 1; i <= uNames; i++)
			{
				oLVC = new ListViewColumn();
				oLVC.NameSym = VulcanRTFuncs.Functions.String2Symbol((string)aListViewColumFields.__GetElement((int)i - 1));
				oLVC.Caption = aListViewColumNames.__GetElement((int)i - 1);
				oLVC.Width = aListViewColumWidth.__GetElement((int)i - 1);
				oListView.AddColumn(oLVC);
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void CancelButton(params __Usual[] args)
		{
			// Leaves the selection fields untouched and calls EndDialog with no value, unlike OK's
			// 1.
			Close();
			EndDialog();
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void DeselectAll(params __Usual[] args)
		{
			_SelectAll(false);
		}

		public virtual bool CheckBoxes
		{
			set
			{
				lCheckboxes = value;
				oListView.CheckBoxes = value;
				// Turning check boxes on adds a context menu with items 1241 and 1242, whose
				// symbols match SelectAll and DeselectAll. Turning them off leaves any menu in
				// place.
				if (value)
				{
					Menu oMenu, oSubMenu;
					oSubMenu = new Menu();
					oMenu = new Menu();
					oMenu.AppendItem((__Usual)1241, new HyperLabel(new __Symbol("SELECTALL"), Languages.Language.GetLang("LANG_SELECT_ALL"), __Usual._NIL, Languages.Language.GetLang("LANG_SELECT_ALL")));
					oMenu.AppendItem((__Usual)1242, new HyperLabel(new __Symbol("DESELECTALL"), Languages.Language.GetLang("LANG_DESELECT_ALL"), __Usual._NIL, Languages.Language.GetLang("LANG_DESELECT_ALL")));
					// The context menu is the outer menu, and its one entry is the inner menu
					// holding the two commands.
					oSubMenu.AppendItem(oMenu, "");
					oListView.ContextMenu = oSubMenu;
				}
			}
		}

		public virtual string CheckBoxValueField
		{
			set
			{
				cCheckBoxValueField = value;
			}
		}

		public virtual void FillFromEdmQuery(QueryResult oQuery)
		{
			ListViewItem oListViewItem;
			uint z;
			uint aRows;
			uint y;
			Vulcan.__Symbol sField;
			int nSelected = 0;

			// Remembers the highlighted row's index before clearing, so the same position can be
			// reselected after the refill.
			if (oListView.ItemCount > (Vulcan.__Usual)0)
			{
				oListViewItem = (ListViewItem)Vulcan.__Usual.ToObject(oListView.GetSelectedItem());
				if (oListViewItem != Vulcan.__Usual._NIL)
				{
					nSelected = (int)(oListViewItem.ItemIndex);
				}
				oListView.DeleteAll();
			}
			aRows = checked((uint)(oQuery.NumberOfRows));
			y = (uint)((oListView.ColumnCount));
			// One item per result row: each column's text is the cell named by its NameSym,
			// formatted by FromDBToString.
			for (z = 0; z < aRows; z++)
			{
				oListViewItem = new ListViewItem();
				for (uint i = 1; i <= y; i++)
				{
					sField = (Vulcan.__Symbol)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oListView.GetColumn(i)), "NameSym");
					oListViewItem.SetText(
							new Vulcan.__Usual[]{
					            (Vulcan.__Usual)(global::Library.Functions.FromDBToString((Vulcan.__Usual)(oQuery.CellTextByName(z, VulcanRTFuncs.Functions.Symbol2String(sField))))),
								(Vulcan.__Usual)sField }
						);
					// The stored value is the row number z, counted from 0, not the cell text.
					// GetSelectedValues after this fill therefore returns row numbers, while after
					// FillListView it returns text.
					oListViewItem.SetValue(
							new Vulcan.__Usual[]{
								(Vulcan.__Usual)z,
								(Vulcan.__Usual)sField }
						);
				}
				if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(cCheckBoxValueField)))
				{
					oListViewItem.Checked = (Vulcan.__Usual)(global::Library.Functions.FromDBToLogic((Vulcan.__Usual)(oQuery.CellTextByName(z, cCheckBoxValueField))));
				}

				oListView.AddItem((Vulcan.__Usual)(oListViewItem));
			}
			// An index of 0 means nothing was highlighted. If the old index is beyond the new
			// count, the first row is selected and focused instead: an old index of 5 after
			// refilling with 3 rows selects row 1.
			if (!(nSelected == 0) && ((Vulcan.__Usual)nSelected <= oListView.ItemCount))
			{
				oListView.SelectItem(
						new Vulcan.__Usual[]{
							(Vulcan.__Usual)nSelected,
							(Vulcan.__Usual)true }
					);
			}
			else if (oListView.ItemCount > (Vulcan.__Usual)0)
			{
				oListViewItem = (ListViewItem)Vulcan.__Usual.ToObject(oListView.GetItemAttributes(1));
				oListViewItem.Selected = true;
				oListViewItem.Focused = true;
				oListView.SetItemAttributes((Vulcan.__Usual)(oListViewItem));
			}
			oListView.SetFocus();
		}

		public virtual void FillListView(SQLQuery oQuery)
		{
			SQLQuery oSubQL;
			oSubQL = oQuery;
			ListViewItem oItm;
			int iItmIndex = 0;
			if (oListView.ItemCount > (__Usual)0)
			{
				oItm = (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem());
				if (oItm != null)
				{
					iItmIndex = (int)oItm.ItemIndex;
				}
				oListView.DeleteAll();
			}

			uint uiColumns;
			uiColumns = (uint)oListView.ColumnCount;

			// Reads from the query's current position to EOF, one Skip per row, so the cursor is
			// left at EOF afterwards.
			while (!oSubQL.EOF)
			{
				oItm = new ListViewItem();
				uint i;
				__Symbol nColNameSym;
				for (i = 1; i <= uiColumns; i++)
				{
					nColNameSym = (__Symbol)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oListView.GetColumn((__Usual)i)), "NameSym");
					oItm.SetText(global::Library.Functions.FromDBToString(oSubQL.FieldGetByName(VulcanRTFuncs.Functions.Symbol2String(nColNameSym))), nColNameSym);
					// Text and value are both the field's formatted string.
					oItm.SetValue(global::Library.Functions.FromDBToString(oSubQL.FieldGetByName(VulcanRTFuncs.Functions.Symbol2String(nColNameSym))), nColNameSym);
				}
				if (!VulcanRTFuncs.Functions.Empty(cCheckBoxValueField))
				{
					oItm.Checked = global::Library.Functions.FromDBToLogic(oSubQL.FieldGetByName(cCheckBoxValueField));
				}
				oListView.AddItem(oItm);
				oSubQL.Skip(1);
			}

			if (iItmIndex != 0 && (__Usual)iItmIndex <= oListView.ItemCount)
			{
				oListView.SelectItem((__Usual)iItmIndex, (__Usual)true);
			}
			else if (oListView.ItemCount > (__Usual)0)
			{
				oItm = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes((__Usual)1));
				oItm.Selected = true;
				oItm.Focused = true;
				oListView.SetItemAttributes(oItm);
			}

			oListView.SetFocus();
		}

		public virtual __Array GetSelectedItems
		{
			get
			{
				return aSelectedValues;
			}
		}

		/// <summary>
		/// Joins the checked values with ", ". When the flag is set, a value containing a comma or
		/// hyphen is wrapped in double quotes: values A and B-2 give A, "B-2". Each value is cast
		/// to string.
		/// </summary>
		public virtual string GetSelectedItemsString(bool lEncapsulateMethodResults)
		{
			string cRet = "";

			string cVal;

			if (VulcanRTFuncs.Functions.ALen(aSelectedValues) != 0)
			{
				for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(aSelectedValues); i++)
				{
					cVal = (string)aSelectedValues.__GetElement((int)i - 1);
					if (lEncapsulateMethodResults && (VulcanRTFuncs.Functions.InStr(",", cVal) || VulcanRTFuncs.Functions.InStr("-", cVal)))
					{
						cVal = "\"" + cVal + "\"";
					}
					cRet += cVal;
					if (i < VulcanRTFuncs.Functions.ALen(aSelectedValues))
					{
						cRet += ", ";
					}
				}
			}

			return cRet;
		}

		public virtual __Array GetSelectedValues(__Symbol sField)
		{
			uint i;

			ListViewItem oItm;

			__Array aRet = null;

			// Returns null, not an empty array, when no items are stored; otherwise returns each
			// stored item's value for sField, in list order.
			if (!VulcanRTFuncs.Functions.Empty(aSelectedItems))
			{
				uint uiElements = VulcanRTFuncs.Functions.ALen(aSelectedItems);
				aRet = new __Array(new __Usual[0]);
				for (i = 1; i <= uiElements; i++)
				{
					oItm = (ListViewItem)__Usual.ToObject(aSelectedItems.__GetElement((int)i - 1));
					VulcanRTFuncs.Functions.AAdd(aRet, oItm.GetValue(sField));
				}
			}

			return aRet;
		}

		public virtual string GetSelectedValuesString(__Symbol sField)
		{
			uint i;

			__Array aNames;

			string cNames;

			cNames = "";

			aNames = GetSelectedValues(sField);

			if (VulcanRTFuncs.Functions.ALen(aNames) != 0)
			{
				// The loop stops one short so the last value gets no trailing separator. With 3
				// values, i takes 1 and 2, exits at 3, and element index 2 is appended alone.
				for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aNames) - 1; i++)
				{
					cNames += VulcanRTFuncs.Functions.AsString(aNames.__GetElement((int)i - 1)) + ", ";
				}
				cNames += VulcanRTFuncs.Functions.AsString(aNames.__GetElement((int)i - 1));
			}

			return cNames;
		}

		public virtual FastSortListView ListView
		{
			get
			{
				return oListView;
			}
		}

		public virtual __Array ListViewColumFields
		{
			set
			{
				aListViewColumFields = value;
			}
		}

		public virtual __Array ListViewColumNames
		{
			set
			{
				aListViewColumNames = value;
			}
		}

		////[ ListViewColumnClick ]////////////////////////////////////
		[ClipperCallingConvention(new string[] { "oListViewColumnClickEvent" })]
		public override __Usual ListViewColumnClick(params __Usual[] args)
		{
			__Usual oListViewColumnClickEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oListViewColumnClickEvent = args[0];
			}

			base.ListViewColumnClick(oListViewColumnClickEvent);

			// Sorts the rows by the column carried in the click event.
			if (ListView != null)
			{
				ListView.SortByColumn(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oListViewColumnClickEvent), "ListViewColumn"), false);
			}

			return __Usual._NIL;
		}

		public virtual __Array ListViewColumWidth
		{
			set
			{
				aListViewColumWidth = value;
			}
		}

		public virtual ListViewItem SetSelectedItem
		{
			set
			{
				oListViewItem = value;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void OKButton(params __Usual[] args)
		{
			ListViewItem oItm;

			// Single-select mode: with no highlighted row, the dialog stays open and nothing is
			// stored.
			if (!lCheckboxes)
			{
				oItm = (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem());
				if (oItm != null)
				{
					SetSelectedItem = oItm;
					EndDialog((__Usual)1);
				}
			}
			else
			{
				// Check-box mode rebuilds both arrays from scratch and ends with 1 even when
				// nothing is checked. Values come from the first entry of the column field array,
				// so at least one field must be set.
				aSelectedValues = new __Array(new __Usual[0]);
				aSelectedItems = new __Array(new __Usual[0]);
				for (uint i = 1; (__Usual)i <= oListView.ItemCount; i++)
				{
					oItm = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes((__Usual)i));
					if (!VulcanRTFuncs.Functions.Empty(oItm))
					{
						if (oItm.Checked)
						{
							VulcanRTFuncs.Functions.AAdd(aSelectedValues, oItm.GetValue(VulcanRTFuncs.Functions.String2Symbol((string)aListViewColumFields.__GetElement(0))));
							VulcanRTFuncs.Functions.AAdd(aSelectedItems, oItm);
						}
					}
				}
				EndDialog((__Usual)1);
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void SelectAll(params __Usual[] args)
		{
			_SelectAll(true);
		}
	}
}
