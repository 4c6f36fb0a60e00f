/*
 * Writes program data into an Excel sheet through the inherited oEW writer. The inherited nLastRow
 * serves as a row cursor that each method advances, so successive calls stack their output
 * downward. FillGeneratedInfo writes, at most once per writer, a timestamp line (with the project
 * user's name when a project is given) and a fixed generated-by line. WriteListWindow2 exports a
 * list window's visible columns as a header row and its items as data rows. WriteGUIElements
 * writes the generated info, a caption header and then a grid of GUI element values.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan.VO;
using Vulcan;
using RuntimeFunctions = VulcanRTFuncs.Functions;
using LibraryFunctions = Library.Functions;

namespace Vo.ProjectLibrary {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ExcelWriter : Vo.Library.ExcelListWriter
	{
		public ExcelWriter() : base()
		{
		}

		public ExcelWriter(string cOptionalTemplate) : base(cOptionalTemplate)
		{
		}

		#region Export Data Structures
		public virtual void FillGeneratedInfo(Torvoza.Galtenix.Classes.Project oProject)
		{
			string cString = "";

			// The lGeneratedInfoFilled flag turns repeated calls into no-ops, so several exports
			// into one writer produce the block only once.
			if (this.lGeneratedInfoFilled)
			{
				return;
			}

			__VODate dToday = RuntimeFunctions.Today();
			// The text has the form day, a period, the month name, the year, a dash and the
			// current time.
			cString = RuntimeFunctions.AsString((__Usual) RuntimeFunctions.Day(dToday)) + ". " + RuntimeFunctions.CMonth(dToday) + " " + RuntimeFunctions.AsString((__Usual) RuntimeFunctions.Year(dToday)) + " - " + RuntimeFunctions.Time();
			if (!RuntimeFunctions.Empty(__Usual.op_Implicit((object) oProject)))
			{
				cString += " - " + oProject.User.FirstName + " " + oProject.User.LastName;
			}

			// The two lines go one and two rows below the cursor in column 8, and the cursor then
			// moves three rows. For example, with nLastRow at 4, rows 5 and 6 are written and
			// nLastRow becomes 7.
			this.oEW.FillText(cString, checked((int) (this.nLastRow + 1)), 8);

			this.oEW.FillText(Languages.Language.GetLang("LANG_GENERATED_BY_GALTENIX"), checked((int) (this.nLastRow + 2)), 8);

			this.nLastRow += 3;
			this.lGeneratedInfoFilled = true;
		}

		public virtual void WriteListWindow2(DBRecordListWindow2 oListWindow)
		{
			uint _i, _j, _l, _n;

			__Array aData = new __Array(new __Usual[0]);
			__Array aColumns, aHeaders, aTypes;

			if (RuntimeFunctions.Empty(__Usual.op_Implicit((object) this.oEW)))
			{
				new ErrorBox(new __Usual[] {__Usual._NIL, (__Usual) "Unable to write to excel - empty writer"}).Show();
				return;
			}

			#region Build list of included columns and headers
			aColumns = new __Array(new __Usual[0]);
			aHeaders = new __Array(new __Usual[0]);
			aTypes = new __Array(new __Usual[0]);

			// Columns are walked in the list view's display order, so the sheet's columns follow
			// the on-screen order.
			__Array aColumnOrder = (__Array) oListWindow.ListView.ColumnOrderArray;
			ListViewColumn oLVColumn;
			uint nOrderLength = RuntimeFunctions.ALen(aColumnOrder);

			for (_i = 1; _i <= nOrderLength; _i++)
			{
				oLVColumn = (ListViewColumn) __Usual.ToObject(oListWindow.ListView.GetColumn(new __Usual[] {aColumnOrder.__GetElement((int) _i - 1)}));
				// A column is kept only if it has a caption and a matching record-list column.
				// aColumns, aTypes and aHeaders are appended together, so their indexes stay
				// aligned for the row loop below.
				if (!RuntimeFunctions.Empty(oLVColumn.Caption))
				{
					Torvoza.Galtenix.Classes.DBRecordListColumn oColumn = oListWindow.GetColumnBySymName((__Symbol) aColumnOrder.__GetElement((int) _i - 1));
					if (!RuntimeFunctions.Empty(__Usual.op_Implicit((object) oColumn)))
					{
						RuntimeFunctions.AAdd(aColumns, aColumnOrder.__GetElement((int) _i - 1));
						RuntimeFunctions.AAdd(aTypes, (__Usual) oColumn.Type);
						RuntimeFunctions.AAdd(aHeaders, oLVColumn.Caption);
					}
				}
			}
			#endregion

			// With no exportable columns nothing is written, not even a header row, and the cursor
			// is left unchanged.
			if (RuntimeFunctions.ALen(aHeaders) == 0)
			{
				return;
			}

			#region Fill header
			this.nLastRow++;
			// FillHeader's return value replaces the cursor, so afterwards nLastRow is whatever
			// row FillHeader reports.
			this.nLastRow = (uint) this.oEW.FillHeader(new __Array(new __Usual[] {(__Usual) aHeaders}), true, true, false, 20, 1, 15, (int) this.nLastRow, 1, true);
			#endregion

			#region Loop through the listview records
			_l = RuntimeFunctions.ALen(aColumns);
			_n = (uint) oListWindow.ListView.ItemCount;
			this.oEW.FormatColumns(aTypes, (int) this.nLastRow, 0, (int) _n);

			for (_i = 1; _i <= _n; _i++)
			{
				__Array aRow = new __Array(new __Usual[0]);

				// Items are addressed from 1. An item with empty attributes is skipped, so aData
				// can hold fewer rows than ItemCount, and the cursor advances only by the rows
				// actually collected.
				ListViewItem oLVItem = (ListViewItem) __Usual.ToObject(oListWindow.ListView.GetItemAttributes(new __Usual[] {(__Usual) _i}));
				if (RuntimeFunctions.Empty(__Usual.op_Implicit((object) oLVItem)))
				{
					continue;
				}

				for (_j = 1; _j <= _l; _j++)
				{
					RuntimeFunctions.AAdd(aRow, this._ExtractValueFromLVI(oLVItem, (string) aTypes.__GetElement((int) _j - 1), (__Symbol) aColumns.__GetElement((int) _j - 1)));
				}

				RuntimeFunctions.AAdd(aData, (__Usual) aRow);
			}

			if (!RuntimeFunctions.Empty((__Usual) aData))
			{
				this.oEW.FillData(aData, (int) this.nLastRow);
				this.nLastRow += RuntimeFunctions.ALen(aData);
			}
			#endregion
		}

		public virtual void WriteGUIElements(__Array aGUIElements, string cCaption, Torvoza.Galtenix.Classes.Project oProject)
		{
			__Array aData = null;

			if (RuntimeFunctions.Empty(__Usual.op_Implicit((object) this.oEW)))
			{
				new ErrorBox(new __Usual[] {__Usual._NIL, (__Usual) "Unable to write to excel - empty writer"}).Show();
				return;
			}

			// A COMException here aborts the whole export after a localized error message, before
			// any header or data is written.
			try
			{
				this.FillGeneratedInfo(oProject);
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				LibraryFunctions.ErrorMsgBox("", Languages.Language.GetLang("LANG_ERROR_DURING_OFFICE_EXPORT"), null);
				return;
			}

			this.AppendHeader(cCaption, 14);

			#region Find out max library

			uint _i, _j;
			uint _l = RuntimeFunctions.ALen(aGUIElements);
			uint _n = 0;
			GUIElement oGUIElement;

			// The grid is sized to the longest source row so that ragged rows fit. For example,
			// rows of lengths 2, 5 and 3 give a 3 by 5 array, and the unused cells keep their
			// initial value.
			for (_i = 1; _i <= _l; _i++)
			{
				_n = (uint) RuntimeFunctions.Max((__Usual) _n, (__Usual) RuntimeFunctions.ALen((__Array) aGUIElements.__GetElement((int) _i - 1)));
			}

			_l = RuntimeFunctions.ALen(aGUIElements);
			// With no source rows, aData stays null and the Empty check before filling skips the
			// write.
			if (_l > 0)
			{
				aData = RuntimeFunctions.ArrayNew(new __Usual[] {(__Usual) _l, (__Usual) _n});
			}

			#endregion

			for (_i = 1; _i <= _l; _i++)
			{
				uint _n1 = RuntimeFunctions.ALen((__Array) aGUIElements.__GetElement((int) _i - 1));
				for (_j = 1; _j <= _n1; _j++)
				{
					int[] aIndex = new int[] {(int) _i - 1, (int) _j - 1};

					oGUIElement = (GUIElement) __Usual.ToObject(aGUIElements.__GetElement(aIndex));
					if (RuntimeFunctions.IsInstanceOfUsual(__Usual.op_Implicit((object) oGUIElement), "GUIELEMENTHEADER"))
					{
						// AppendHeader writes header elements during this loop, before the grid is
						// filled, and their own cell in aData stays unset.
						this.AppendHeader((string) oGUIElement.Value, 13);
					}
					else if (RuntimeFunctions.IsInstanceOfUsual(__Usual.op_Implicit((object) oGUIElement), "GUIELEMENTDATETIMEPICKER") && RuntimeFunctions.Empty(oGUIElement.Value))
					{
						aData.__SetElement((__Usual) "", aIndex);
					}
					else if (RuntimeFunctions.IsInstanceOfUsual(__Usual.op_Implicit((object) oGUIElement), "GUIELEMENTCOMBOBOX"))
					{
						aData.__SetElement(oGUIElement.Control.TextValue, aIndex);
					}
					else if (RuntimeFunctions.IsLogic(oGUIElement.Value))
					{
						if ((bool) oGUIElement.Value)
						{
							aData.__SetElement((__Usual) Languages.Language.GetLang("LANG_YES"), aIndex);
						}
						else
						{
							aData.__SetElement((__Usual) Languages.Language.GetLang("LANG_ANSWER_NO"), aIndex);
						}
					}
					else if (RuntimeFunctions.IsInstanceOfUsual(__Usual.op_Implicit((object) oGUIElement), "GUIELEMENTMULTILINE") && ((GUIElementMultiLine) oGUIElement).RichText)
					{
						aData.__SetElement((__Usual) ((GUIElementMultiLine) oGUIElement).GetPlainText(), aIndex);
					}
					else
					{
						aData.__SetElement(oGUIElement.Value, aIndex);
					}
				}
			}

			#region Fill data

			if (!RuntimeFunctions.Empty((__Usual) aData))
			{
				// One row is skipped below the current position before the grid. The cursor then
				// advances by the number of source rows.
				this.nLastRow += 1;
				this.oEW.FillData(aData, (int) this.nLastRow);
				this.nLastRow += RuntimeFunctions.ALen(aData);
			}

			#endregion
		}
		#endregion
	}
}
