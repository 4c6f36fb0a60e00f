/*
 * Writes application content into an Excel sheet through the base class's writer oEW, keeping the
 * last written row in nLastRow so successive calls stack their output downward. Generated info
 * (date, time, user and a localized generated-by line) is written at most once per writer, guarded
 * by lGeneratedInfoFilled. WriteListWindow2 copies a list view's exportable columns and rows as a
 * header plus a data block. WriteGUIElements flattens a dialog's element grid into a value array,
 * writes section headers as it meets them, then fills the grid below.
 */
using System;
using System.Linq;
using VulcanVOGUIClasses;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

public class ExcelWriter : ExcelListWriter
{
	public ExcelWriter()
	{ }

	public ExcelWriter(string cOptionalTemplate): base(cOptionalTemplate)
	{ }

	/// <summary>
	/// Fill generated information (text about system and currently logged-in user)
	/// </summary>
	/// <param name="oProject"> project whose user is written in format "[firstname] [lastname]" </param>
	public override void FillGeneratedInfo(Torvoza.Galtenix.Classes.Project oProject)
	{
		// Only the first call writes; later calls on the same writer return without touching the
		// sheet or nLastRow.
		if (lGeneratedInfoFilled)
		{
			return;
		}
		__VODate dtday = VulcanRTFuncs.Functions.Today();
		string cText = VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.Day(dtday)) + ". " + VulcanRTFuncs.Functions.CMonth(dtday) + " " + VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.Year(dtday)) + " - " + VulcanRTFuncs.Functions.Time() + (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oProject)) ? " - " + oProject.User.FirstName + " " + oProject.User.LastName : "");
		// Both lines go in column 8 below the current last row, and nLastRow then advances by 3,
		// leaving one empty row. With nLastRow 0 the text lands on row 1, the label on row 2, and
		// nLastRow becomes 3. The user part is added only when oProject is not empty.
		this.oEW.FillText(cText, (int)(this.nLastRow + 1u), 8);
		this.oEW.FillText(Language.GetLang("LANG_GENERATED_BY_GALTENIX"), (int)(this.nLastRow + 2u), 8);
		this.nLastRow += 3u;
		this.lGeneratedInfoFilled = true;
	}

	public override void WriteListWindow2(DBRecordListWindow2 oListWindow)
	{
		uint nCols;
		uint nC;
		uint nR;
		uint nRows;
		ListViewItem oLVI;
		ListViewColumn oColInfo;
		__Array aOutputData = new __Array();
		__Array aContent = new __Array();
		__Array aDataTypes = new __Array();
		__Array aHeader = new __Array();
		__Array aOrder;
		__Array aRow;
		if (VulcanRTFuncs.Functions.Empty(this.oEW))
		{
			new Vulcan.VO.ErrorBox(__Usual.op_Implicit((object) null), "Unable to write to excel - empty writer").Show();
		}
		else
		{
			aOrder = (__Array) oListWindow.ListView.ColumnOrderArray;
			// Walks columns in display order, keeping aContent (column symbols), aDataTypes and
			// aHeader parallel so that index n in each describes the same output column. Columns
			// with no caption or no matching record-list column are left out of all three.
			for (nC = 1u; nC <= VulcanRTFuncs.Functions.ALen(aOrder); nC += 1u)
			{
				oColInfo = (ListViewColumn) oListWindow.ListView.GetColumn(aOrder.__GetElement((int) nC - 1));
				if (VulcanRTFuncs.Functions.Empty(oColInfo.Caption))
				{
					continue;
				}
				Torvoza.Galtenix.Classes.DBRecordListColumn oRectCol = oListWindow.GetColumnBySymName((__Symbol) aOrder.__GetElement((int) nC - 1));
				if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRectCol)))
				{
					continue;
				}
				VulcanRTFuncs.Functions.AAdd(aContent, aOrder.__GetElement((int) nC - 1));
				VulcanRTFuncs.Functions.AAdd(aDataTypes, oRectCol.Type);
				VulcanRTFuncs.Functions.AAdd(aHeader, oColInfo.Caption);
			}
			// With no exportable column nothing is written and nLastRow is unchanged.
			if (VulcanRTFuncs.Functions.ALen(aHeader) == 0u)
			{
				return;
			}
			// The increment leaves a blank row before the header; FillHeader returns the row to
			// continue from, which replaces nLastRow.
			this.nLastRow += 1u;
			this.nLastRow = (uint) this.oEW.FillHeader(new __Array((__Usual) aHeader), true, true, false, 20, 1, 15, (int) this.nLastRow, 1, true);
			nCols = VulcanRTFuncs.Functions.ALen(aContent);
			nRows = (uint) oListWindow.ListView.ItemCount;
			this.oEW.FormatColumns(aDataTypes, 0, (int) this.nLastRow, (int) nRows);
			// Items are fetched by 1-based index, and an empty item is skipped, so the data block
			// can have fewer rows than ItemCount.
			for (nR = 1u; nR <= nRows; nR += 1u)
			{
				aRow = new __Array();
				oLVI = (ListViewItem) oListWindow.ListView.GetItemAttributes(nR);
				if (VulcanRTFuncs.Functions.Empty(oLVI))
				{
					continue;
				}
				for (nC = 1u; nC <= nCols; nC += 1u)
				{
					VulcanRTFuncs.Functions.AAdd(aRow, _ExtractValueFromLVI(oLVI, (string) aDataTypes.__GetElement((int) nC - 1), (__Symbol) aContent.__GetElement((int) nC - 1)));
				}
				VulcanRTFuncs.Functions.AAdd(aOutputData, aRow);
			}
			// nLastRow advances by the rows actually collected, not by ItemCount.
			if ((VulcanRTFuncs.Functions.Empty(aOutputData) ? 0 : 1) != 0)
			{
				this.oEW.FillData(aOutputData, (int) this.nLastRow);
				this.nLastRow += VulcanRTFuncs.Functions.ALen(aOutputData);
			}
		}
	}

	/// <param name="aGUIElements">
	/// all information which should be inputted into the sheet
	/// aGUIElements is {{ GUIELEMENT, ... }, ...}; on [i][1...n] columns are missing; on header line [i][1...n] only one filled
	/// </param>
	/// <param name="cCaption">
	/// title of the window which should have been inputted into the sheet
	/// </param>
	public override void WriteGUIElements(__Array aGUIElements, string cCaption, Torvoza.Galtenix.Classes.Project oProject)
	{
		__Array aContent = default(__Array);
		if (VulcanRTFuncs.Functions.Empty(this.oEW))
		{
			new Vulcan.VO.ErrorBox(__Usual.op_Implicit((object) null), "Unable to write to excel - empty writer").Show();
		}
		else
		{
			uint nMaxLineLength;
			uint nOutputLine;
			uint nOutputColumn;
			GUIElement oContent;
			try
			{
				// A COM failure while writing the generated info aborts the whole export after a
				// localized error message.
				FillGeneratedInfo(oProject);
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				Library.Functions.ErrorMsgBox("", Language.GetLang("LANG_ERROR_DURING_OFFICE_EXPORT"), null);
				return;
			}
			AppendHeader(cCaption, 14);
			nMaxLineLength = 0u;
			// Finds the longest line so aContent can be rectangular. Lines of 2 and 3 elements
			// give a 2 by 3 array, and cells past a shorter line's end are never set.
			for (nOutputLine = 1u; nOutputLine <= aGUIElements.Length; nOutputLine += 1u)
			{
				nMaxLineLength = (uint)VulcanRTFuncs.Functions.Max(nMaxLineLength, aGUIElements.__GetElement((int) nOutputLine - 1).Length);
			}
			nOutputLine = aGUIElements.Length;
			// aContent is only allocated when there is at least one line.
			if (nOutputLine != 0u)
			{
				aContent = VulcanRTFuncs.Functions.ArrayNew(nOutputLine, nMaxLineLength);
			}
			for (nOutputLine = 1u; nOutputLine <= aGUIElements.Length; nOutputLine += 1u)
			{
				for (nOutputColumn = 1u; nOutputColumn <= aGUIElements.__GetElement((int) nOutputLine - 1).Length; nOutputColumn += 1u)
				{
					oContent = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement((int) nOutputLine - 1,(int) nOutputColumn-1));
					// Header elements go straight to AppendHeader instead of into aContent, so
					// every section header reaches the sheet before the grid FillData writes at
					// the end, and their own cell stays unset.
					if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oContent), "GUIELEMENTHEADER"))
					{
						AppendHeader((string) oContent.Value, 13);


					}
					else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oContent), "GUIELEMENTDATETIMEPICKER") && VulcanRTFuncs.Functions.Empty(oContent.Value))
					{
						aContent.__SetElement("", (int) nOutputLine - 1,(int) nOutputColumn - 1);
					}
					else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oContent), "GUIELEMENTCOMBOBOX"))
					{
						aContent.__SetElement(oContent.Control.TextValue,(int) nOutputLine - 1,(int) nOutputColumn - 1);
					}
					else if (VulcanRTFuncs.Functions.IsLogic(oContent.Value))
					{
						if (oContent.Value)
						{
							aContent.__SetElement(Language.GetLang("LANG_YES"), (int) nOutputLine - 1,(int) nOutputColumn - 1);
						}
						else
						{
							aContent.__SetElement(Language.GetLang("LANG_ANSWER_NO"), (int) nOutputLine - 1,(int) nOutputColumn - 1);
						}
					}
					else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oContent), "GUIELEMENTMULTILINE") &&  ((GUIElementMultiLine)oContent).RichText)
                    {
                        aContent.__SetElement(((GUIElementMultiLine)oContent).GetPlainText(), (int)nOutputLine - 1, (int)nOutputColumn - 1);
					}
					else
					{
                        aContent.__SetElement(oContent.Value,(int) nOutputLine - 1,(int) nOutputColumn - 1);
					}
				}
			}
			// One blank row is left before the grid, then nLastRow moves past its rows.
			if ((VulcanRTFuncs.Functions.Empty(aContent) ? 0 : 1) != 0)
			{
				nLastRow += 1u;
                oEW.FillData(aContent, (int)nLastRow);
                nLastRow += VulcanRTFuncs.Functions.ALen(aContent);
			}
		}
	}
}
