/*
 * Provides a list window base for editing one database table, with subclasses filling the table
 * name, column lists and type codes in InitializeSettings. RefreshListView builds a SELECT from
 * those settings and fills the list. Add and Properties open a DynamicGUIDialog over the column
 * names and types, then pass the dialog's values as parameters to INSERT or UPDATE statements.
 * Remove deletes the selected row by its key column. Every statement runs through SQLQuery, using
 * the Connection and Debug members read from oProject.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Library;
using ProjectLibrary;
using soltaDex;
using Functions = VulcanRTFuncs.Functions;

namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class SimpleTableEditor : ListWindow
	{
		protected string cTableName;

		/// <summary>
		/// Per-column type codes read by _GetSelectedValues: "l" converts the cell to a logic value
		/// and "C" takes the cell text.
		/// </summary>
		protected __Array aColumnTypes;

		protected __Array aDialogColumnTypes;

		/// <summary>
		/// Passed only to the Add dialog, as an extra argument after the list view column widths.
		/// </summary>
		protected __Array aColumnWidth;

		/// <summary>
		/// Appended directly after the table name in the SELECT, so any ordering clause needs a
		/// leading space; an empty string leaves the rows unordered.
		/// </summary>
		protected string cOrderField;

		/// <summary>
		/// Read late-bound for its Connection and Debug members on every query.
		/// </summary>
		protected __Usual oProject;

		protected FixedText oFixedText;

		/// <summary>
		/// Key column name: RefreshListView selects it, and Properties and Remove read its cell
		/// text as the WHERE parameter.
		/// </summary>
		protected string cIdAttr;

		protected bool lShowMenuAndToolbar;

		/// <summary>
		/// Passed to SQLQuery for INSERT and UPDATE only, not for SELECT or DELETE.
		/// </summary>
		protected bool lReplaceQueryWithNull;

		/// <summary>
		/// Subclasses must set the fields above before any query or dialog runs.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		protected override abstract void InitializeSettings(params __Usual[] p0);

		/// <summary>
		/// Returns null when no item is given; otherwise returns one value per entry of
		/// aListViewColumFields, in the same order, ready to prefill the edit dialog.
		/// </summary>
		public override __Array _GetSelectedValues(ListViewItem oLVI)
		{
			__Array aS;
			if (VulcanRTFuncs.Functions.Empty((__Usual)oLVI))
			{
				aS = null;
			}
			else
			{
				uint nCol = (uint)1;
				__Array aControlValues = new __Array(new __Usual[] { });
				while ((nCol <= VulcanRTFuncs.Functions.ALen(this.aListViewColumFields)))
				{
					__Symbol symColumn = VulcanRTFuncs.Functions.String2Symbol((string)this.aListViewColumFields.__GetElement(checked((int)nCol) - 1));
					// The first column always yields its text, whatever its type code says.
					if (nCol == (uint)1)
					{
						VulcanRTFuncs.Functions.AAdd(aControlValues, oLVI.GetText(new __Usual[] { (__Usual)symColumn }));
					}
					else if ((VulcanRTFuncs.Functions.ALen(this.aColumnTypes) >= nCol))
					{
						// nCol is 1-based while __GetElement is 0-based, hence the -1.
						if (aColumnTypes.__GetElement(checked((int)nCol) - 1) == (__Usual)"l")
						{
							__Usual lValue = oLVI.GetValue(new __Usual[] { (__Usual)symColumn });
							if (!VulcanRTFuncs.Functions.IsLogic(lValue))
							{
								// A stored non-logic value counts as true only when it is "1" or
								// ".T."; for example "0", "" or ".F." all give false.
								if ((VulcanRTFuncs.Functions.AsString(lValue) == "1" | VulcanRTFuncs.Functions.AsString(lValue) == ".T."))
								{
									VulcanRTFuncs.Functions.AAdd(aControlValues, (__Usual)(true));
								}
								else
								{
									VulcanRTFuncs.Functions.AAdd(aControlValues, (__Usual)(false));
								}
							}
							else
							{
								VulcanRTFuncs.Functions.AAdd(aControlValues, lValue);
							}
						}
						else if (aColumnTypes.__GetElement(checked((int)nCol) - 1) == (__Usual)"C")
						{
							VulcanRTFuncs.Functions.AAdd(aControlValues, oLVI.GetText(new __Usual[] { (__Usual)symColumn }));
						}
						else
						{
							VulcanRTFuncs.Functions.AAdd(aControlValues, oLVI.GetValue(new __Usual[] { (__Usual)symColumn }));
						}
					}
					else
					{
						// Columns past the end of aColumnTypes fall back to the raw stored value.
						VulcanRTFuncs.Functions.AAdd(aControlValues, oLVI.GetValue(new __Usual[] { (__Usual)symColumn }));
					}
					nCol = checked(nCol + 1);
				}
				aS = aControlValues;
			}
			return aS;
		}

		public override void Add()
		{
			// Null initial values make the dialog start empty for a new record.
			DynamicGUIDialog oAdd = new DynamicGUIDialog(new __Usual[] { __Usual.op_Implicit(this), (__Usual)1, (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD").ToString(), (__Usual)this.aListViewColumNames, (__Usual)this.aDialogColumnTypes, (__Usual)((__Array)null), (__Usual)true, (__Usual)this.aListViewColumWidth, (__Usual)this.aColumnWidth });
			oAdd.Show(new __Usual[0]);
			if ((oAdd.Result == (__Usual)1))
			{
				// Both loops stop one short so the last field gets the closing text instead of a
				// comma; for example fields {name, age} give " (name, age) VALUES (?, ?)". At
				// least one field is required.
				string cQuery = " (";
				uint nCol = (uint)1;
				while ((nCol <= checked(VulcanRTFuncs.Functions.ALen(this.aListViewColumFields) - (uint)1)))
				{
					cQuery = (string)((__Usual)cQuery + (this.aListViewColumFields.__GetElement(checked((int)nCol) - 1) + (__Usual)", "));
					nCol = checked(nCol + 1);
				}
				cQuery = (string)((__Usual)cQuery + (this.aListViewColumFields.__GetElement(checked((int)nCol) - 1) + (__Usual)") VALUES ("));
				nCol = (uint)1;
				while ((nCol <= checked(VulcanRTFuncs.Functions.ALen(this.aListViewColumFields) - (uint)1)))
				{
					cQuery = string.Concat(cQuery, "?, ");
					nCol = checked(nCol + 1);
				}
				cQuery = string.Concat(cQuery, "?)");
				SQLQuery oQuery = new SQLQuery(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oProject), "Connection"), (__Usual)string.Concat("INSERT INTO ", this.cTableName, cQuery), (__Usual)oAdd.Values, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oProject), "Debug"), (__Usual)this.lReplaceQueryWithNull });
				// The whole list is reloaded instead of inserting one row, so new rows take their
				// place from the SELECT order.
				oQuery.Close();
				this.RefreshListView(new __Usual[0]);
			}
			this.oListView.SetFocus(new __Usual[0]);
		}

		public override void Properties()
		{
			string cQuery = "";
			// An empty selection makes _GetSelectedValues return null, so nothing happens.
			ListViewItem oLVI = this.GetSelectedItem(new __Usual[0]);
			__Array aControlValues = this._GetSelectedValues(oLVI);
			if (!VulcanRTFuncs.Functions.Empty((__Usual)aControlValues))
			{
				DynamicGUIDialog oProps = new DynamicGUIDialog(new __Usual[] { __Usual.op_Implicit(this), (__Usual)1, (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT").ToString(), (__Usual)this.aListViewColumNames, (__Usual)this.aDialogColumnTypes, (__Usual)aControlValues, (__Usual)true, (__Usual)this.aListViewColumWidth });
				oProps.Show(new __Usual[0]);
				if ((oProps.Result == (__Usual)1))
				{
					__Array aNew = oProps.Values;
					uint nCol = (uint)1;
					while ((nCol <= checked(VulcanRTFuncs.Functions.ALen(this.aListViewColumFields) - (uint)1)))
					{
						cQuery = (string)((__Usual)cQuery + (this.aListViewColumFields.__GetElement(checked((int)nCol) - 1) + (__Usual)"=?, "));
						nCol = checked(nCol + 1);
					}
					// For fields {name, age} and key "id" this gives "name=?, age=?  WHERE id=?".
					cQuery = (string)((__Usual)cQuery + (this.aListViewColumFields.__GetElement(checked((int)nCol) - 1) + (__Usual)"=?  WHERE " + (__Usual)this.cIdAttr + (__Usual)"=?"));
					// A clone is used so the appended key stays out of aNew, which is walked below
					// to update the row's cells; the key must be last to match the final ?.
					__Array aVars = VulcanRTFuncs.Functions.AClone(aNew);
					VulcanRTFuncs.Functions.AAdd(aVars, oLVI.GetText(new __Usual[] { (__Usual)VulcanRTFuncs.Functions.String2Symbol(this.cIdAttr) }));
					SQLQuery oQueryNew = new SQLQuery(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oProject), "Connection"), (__Usual)string.Concat("UPDATE ", this.cTableName, " SET ", cQuery), (__Usual)aVars, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oProject), "Debug"), (__Usual)this.lReplaceQueryWithNull });
					oQueryNew.Close();
					// Only on success is the row updated in place, with no reload.
					if (oQueryNew.Success)
					{
						uint nCols = VulcanRTFuncs.Functions.ALen(aNew);
						for (nCol = (uint)1; nCol <= nCols; nCol = checked(nCol + 1))
						{
							__Usual uValue = aNew.__GetElement(checked((int)nCol) - 1);
							__Symbol symColumnName = VulcanRTFuncs.Functions.String2Symbol((string)this.aListViewColumFields.__GetElement(checked((int)nCol) - 1));
							if (!VulcanRTFuncs.Functions.IsLogic(uValue))
							{
								oLVI.SetText(new __Usual[] { (__Usual)VulcanRTFuncs.Functions.AsString(uValue), (__Usual)symColumnName });
							}
							else
							{
								// Logic values show as localized yes/no text, while SetValue below
								// keeps the logic value, so _GetSelectedValues returns it
								// unchanged next time.
								oLVI.SetText(new __Usual[] { ((bool)uValue ? (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_YES") : (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO")), (__Usual)symColumnName });
							}
							oLVI.SetValue(new __Usual[] { uValue, (__Usual)symColumnName });
						}
						this.oListView.SetItemAttributes(new __Usual[] { (__Usual)oLVI });
					}
				}
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void RefreshListView(params __Usual[] a)
		{
			// For fields {name, age}, key "id", table "t" and order " ORDER BY name" this builds
			// "SELECT name, age, id FROM t ORDER BY name". The key column is appended so the list
			// holds it for Properties and Remove.
			uint nCol = (uint)1;
			string cQuery = "";
			while ((nCol <= checked(VulcanRTFuncs.Functions.ALen(this.aListViewColumFields) - (uint)1)))
			{
				cQuery = (string)((__Usual)cQuery + (this.aListViewColumFields.__GetElement(checked((int)nCol) - 1) + (__Usual)", "));
				nCol = checked(nCol + 1);
			}
			cQuery = (string)((__Usual)cQuery + (this.aListViewColumFields.__GetElement(checked((int)nCol) - 1) + (__Usual)", " + (__Usual)this.cIdAttr));
			cQuery = string.Concat("SELECT ", cQuery, " FROM ", this.cTableName, this.cOrderField);
			SQLQuery oQuery = new SQLQuery(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oProject), "Connection"), (__Usual)cQuery, (__Usual)((__Array)null), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oProject), "Debug") });
			if (oQuery.Success)
			{
				this.FillListView(new __Usual[] { (__Usual)oQuery });
			}
			// FillListView reads the result first, so Close must come after it.
			oQuery.Close();
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
		public override __Usual OnKey(params __Usual[] a)
		{
			__Usual uReturn;
			__Usual oCon = (a == null || a.Length < 1 ? __Usual._NIL : a[0]);
			__Usual wKeyCode = (a == null || a.Length < 2 ? __Usual._NIL : a[1]);
			// Key code 46 calls Remove and 45 calls Add; every key returns NIL.
			if (wKeyCode == (__Usual)46u)
			{
				this.Remove();
			}
			else if (wKeyCode == (__Usual)45u)
			{
				this.Add();
			}
			uReturn = __Usual._NIL;
			return uReturn;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oListViewMouseEvent" })]
		public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
		{
			__Usual uReturn;
			__Usual oListViewMouseEvent = (a == null || a.Length < 1 ? __Usual._NIL : a[0]);
			// A double-click opens the edit dialog for the selected row, just like the Return key.
			this.Properties();
			uReturn = __Usual._NIL;
			return uReturn;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override __Usual OnReturnKeyDown(params __Usual[] a)
		{
			__Usual result;
			this.Properties();
			__Usual __Usual_ = __Usual._NIL;
			result = __Usual_;
			return result;
		}

		public override void Remove()
		{
			string cQuery = "";
			ListViewItem oLVI = (ListViewItem)__Usual.ToObject(this.oListView.GetSelectedItem(new __Usual[0]));
			if (!VulcanRTFuncs.Functions.Empty((__Usual)oLVI))
			{
				// Nothing is deleted unless the user confirms.
				if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_RECORD"), this))
				{
					cQuery = string.Concat("DELETE FROM ", this.cTableName, " WHERE ", this.cIdAttr, "=?");
					SQLQuery oQuery;
					oQuery = new SQLQuery(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oProject), "Connection"), (__Usual)cQuery, (__Usual)(new __Array(new __Usual[] { oLVI.GetText(new __Usual[] { (__Usual)VulcanRTFuncs.Functions.String2Symbol(this.cIdAttr) }) })), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oProject), "Debug") });

					// The index is taken before the item is deleted.
					int nItem = (int)oLVI.ItemIndex;
					if (oQuery.Success)
					{
						this.oListView.DeleteItem(new __Usual[] { (__Usual)nItem });
						// With five rows, deleting row 2 selects the new row 2, the one that
						// followed it; deleting row 5 leaves four rows, so row 4 is selected.
						// Nothing is selected once the list is empty.
						if (((__Usual)nItem <= this.oListView.ItemCount))
						{
							this.oListView.SelectItem(new __Usual[] { (__Usual)nItem });
						}
						else if (this.oListView.ItemCount > (__Usual)0)
						{
							this.oListView.SelectItem(new __Usual[] { (__Usual)checked(nItem - 1) });
						}
					}
				}
				// Focus returns to the list even when the user declines.
				this.oListView.SetFocus(new __Usual[0]);
			}
		}
	}
}
