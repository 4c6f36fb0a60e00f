/*
 * Writes spreadsheet output through an ExcelWrapperVO, either blank or opened from an optional
 * template, keeping nLastRow as a row cursor that every write advances. Start must run first
 * because it creates the wrapper that all other members use; Show then displays the workbook and
 * cleans it up. Rows come from a list window's items, from an SQL query's records, or from
 * caller-built arrays. Numeric, price and date cells are converted before writing, and the
 * generated-by footer is written at most once per writer.
 */
using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Library;
using SQLQuery = Vo.Library.SQLQuery;

public class ExcelListWriter : OfficeWriter
{
	/// <summary>
	/// Null until Start runs; Show checks for this, and WriteListWindow and WriteQueryResult refuse
	/// to write without it.
	/// </summary>
	protected ExcelWrapperVO oEW;

	public virtual ExcelWrapperVO ExcelWrapper
	{
		get
		{
			return oEW;
		}
	}

	/// <summary>
	/// Row cursor shared by all writes; each write passes it to the wrapper and then moves it past
	/// what was written.
	/// </summary>
	protected uint nLastRow = 1u;
	/// <summary>
	/// Empty means no template; UsingTemplate tests exactly this.
	/// </summary>
	protected string cTemplatePath = "";

	// ***************************************************
	// *** METHODS

	public ExcelListWriter(string cOptionalTemplate)
	{
		cTemplatePath = cOptionalTemplate;
	}

	public ExcelListWriter()
	{
	}

	/// <summary>
	/// Numeric and price values keep the raw value unless it is an object, in which case the
	/// displayed text is used, with price text unformatted back to a number. Empty dates become "",
	/// non-empty dates stay raw, and every other type uses the displayed text.
	/// </summary>
	public virtual __Usual _ExtractValueFromLVI(ListViewItem oLVI, string cType, __Symbol symAttrib)
	{
		__Usual result;
		__Usual uValue;
		uValue = oLVI.GetValue((__Usual)symAttrib);
		if (cType == "N" || cType == "Price")
		{
			if (Functions.IsObject(uValue))
			{
				if (cType == "N")
				{
					uValue = oLVI.GetText((__Usual)symAttrib);
				}
				else
				{
					uValue = Functions.Unformat((string)oLVI.GetText((__Usual)symAttrib), "999,999,999", "N");
				}
			}
		}
		else if (Functions.IsDate(uValue))
		{
			if (Functions.Empty(uValue))
			{
				uValue = "";
			}
		}
		else
		{
			uValue = oLVI.GetText((__Usual)symAttrib);
		}
		result = uValue;
		return result;
	}

	public virtual void AppendHeader(string c, int nStyle)
	{
		// The cursor moves first, so the header lands one row below the current cursor and the
		// cursor then points at it.
		nLastRow = nLastRow + 1;
		oEW.FillText(c, (int)nLastRow, nStyle, true);
	}

	public virtual bool FillData(__Array aData)
	{
		oEW.FillData(aData, (int)nLastRow);
		// Advances by the outer array length; for example, a cursor of 5 with 3 rows becomes 8.
		nLastRow = nLastRow + Functions.ALen(aData);
		return true;
	}

	public virtual void FillGeneratedInfo()
	{
		FillGeneratedInfo("", "");
	}

	public override void FillGeneratedInfo(string cName, string cConstructorName)
	{
		// The inherited flag makes repeat calls do nothing.
		if (lGeneratedInfoFilled)
		{
		}
		else
		{
			string cFinalName = "";
			// The "f" pattern in the wrapper's user culture gives the long date with short time; a
			// non-empty name is appended after " - ".
			cFinalName = DateTime.Now.ToString("f", oEW.UserCulture) + (Functions.Empty(cName) ? "" : " - " + cName);
			oEW.FillText(cFinalName, (int)(nLastRow + 1), 8);
			oEW.FillText(Torvoza.Galtenix.Language.Language.GetLang("LANG_GENERATED_BY_GALTENIX"), (int)(nLastRow + 2), 8);
			// Timestamp and text take the two rows below the cursor, and the cursor moves three
			// rows.
			nLastRow = nLastRow + 3;
			lGeneratedInfoFilled = true;
		}
	}

	public virtual void FillHeader(__Array aHeader, bool lBold = true, bool lItalic = true, bool lWrapText = true, uint nRowHeight = 15, uint nBorderColorIndex = 1, uint nInteriorColorIndex = 15, bool lAddAutoFilter = false)
	{
		// The wrapper returns the row after the header, which becomes the new cursor.
		nLastRow = (uint)oEW.FillHeader(aHeader, lBold, lItalic, lWrapText, (int)nRowHeight, (int)nBorderColorIndex, (int)nInteriorColorIndex, (int)nLastRow, oEW.DataStartColumn - oEW.OffsetColumnStart, lAddAutoFilter);
	}

	public override void Show()
	{
		if (oEW != null)
		{
			oEW.ShowExcel();
			oEW.CleanUpExcel();
		}
	}

	public override bool Start()
	{
		oEW = new ExcelWrapperVO();
		// A failed template open stops here, before Excel is started.
		if (oEW.SetFilePathToOpen(cTemplatePath, false) == false)
		{
			return false;
		}
		return oEW.TryStartExcel();
	}

	public virtual uint StartColumn
	{
		set
		{
			// Writes straight into the wrapper, so set it only after Start.
			oEW.DataStartColumn = (int)value;
		}
	}

	public virtual uint StartRow
	{
		set
		{
			nLastRow = value;
		}
	}

	public virtual bool UsingTemplate
	{
		get
		{
			return !Functions.Empty(cTemplatePath);
		}
	}

	public virtual void WriteListWindow(ListWindowCommon oListWindowIn, __Array aColNames, __Array aColTypes)
	{
		__Array aData = new __Array(new __Usual[0]);
		if (oEW == null)
		{
			throw new ApplicationException("Unable to write to excel - empty writer");
		}
		uint i, e, c;
		ListViewItem oLVI;
		FastSortListView oListView;
		__Usual uValue;
		oListView = oListWindowIn.ListView;
		__Array aColsToIgnore = new __Array(new __Usual[0]);
		e = Functions.ALen(aColNames);
		// Only non-empty column names are collected as header captions; columns with empty names
		// are skipped.
		for (c = 1; c <= e; c++)
		{
			if (!Functions.Empty(aColNames.__GetElement((int)c - 1)))
			{
				Functions.AAdd(aColsToIgnore, aColNames.__GetElement((int)c - 1));
			}
		}
		// With no named columns, nothing is written and the cursor is unchanged.
		if (Functions.ALen(aColsToIgnore) == 0)
		{
			return;
		}
		// headers
		nLastRow = nLastRow + 1;
		// Header row with autofilter at column 1; the returned row is where data starts.
		nLastRow = (uint)oEW.FillHeader(new __Array(new __Usual[] { aColsToIgnore }), true, true, false, 20, 1, 15, (int)nLastRow, 1, true);
		// all rows
		uint nCols = (uint)oListView.ItemCount;
		oEW.FormatColumns(aColTypes, 0, (int)nLastRow, (int)nCols);
		uint numCols = e;
		for (i = 1; i <= nCols; i++)
		{
			aColsToIgnore = new __Array(new __Usual[0]);
			oLVI = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes((__Usual)i));
			// Column index c addresses both aColNames and list view column c, so skipped empty
			// names still keep the positions aligned.
			for (c = 1; c <= numCols; c++)
			{
				if (!Functions.Empty(aColNames.__GetElement((int)c - 1)))
				{
					// Column types are positional, and a column with no type entry falls through
					// to the text and date branch.
					if (Functions.ALen(aColTypes) >= c && (aColTypes.__GetElement((int)c - 1) == (__Usual)"N" || aColTypes.__GetElement((int)c - 1) == (__Usual)"Price"))
					{
						// The text-based conversion for numbers applies to the first column.
						// Later numeric columns take the raw value unless it is an object.
						if (c == 1 || Functions.IsObject(oLVI.GetValue(Functions.IVarGet(__Usual.ToObject(oListView.GetColumn((__Usual)c)), "NameSym"))))
						{
							if (aColTypes.__GetElement((int)c - 1) == (__Usual)"N")
							{
								Functions.AAdd(aColsToIgnore, oLVI.GetText(Functions.IVarGet(__Usual.ToObject(oListView.GetColumn((__Usual)c)), "NameSym")));
							}
							else
							{
								// The price text is parsed with the "999,999,999" picture into a
								// number.
								Functions.AAdd(aColsToIgnore, Functions.Unformat((string)oLVI.GetText(Functions.IVarGet(__Usual.ToObject(oListView.GetColumn((__Usual)c)), "NameSym")), "999,999,999", "N"));
							}
						}
						else
						{
							Functions.AAdd(aColsToIgnore, oLVI.GetValue(Functions.IVarGet(__Usual.ToObject(oListView.GetColumn((__Usual)c)), "NameSym")));
						}
					}
					else
					{
						uValue = oLVI.GetValue(Functions.IVarGet(__Usual.ToObject(oListView.GetColumn((__Usual)c)), "NameSym"));
						// Empty dates are written as "", other dates as their displayed text.
						if (Functions.IsDate(uValue))
						{
							if (Functions.Empty(uValue))
							{
								Functions.AAdd(aColsToIgnore, "");
							}
							else
							{
								Functions.AAdd(aColsToIgnore, oLVI.GetText(Functions.IVarGet(__Usual.ToObject(oListView.GetColumn((__Usual)c)), "NameSym")));
							}
						}
						else
						{
							Functions.AAdd(aColsToIgnore, oLVI.GetText(Functions.IVarGet(__Usual.ToObject(oListView.GetColumn((__Usual)c)), "NameSym")));
						}
					}
				}
			}
			Functions.AAdd(aData, aColsToIgnore);
		}
		if (Functions.Empty(aData) == false)
		{
			// All rows go in one call, starting at the cursor.
			oEW.FillData(aData, (int)nLastRow);
			nLastRow = nLastRow + Functions.ALen(aData);
		}
	}

	public virtual void WriteQueryResult(SQLQuery oQuery, bool lFillDownFirst)
	{
		uint c;
		__Array aData = new __Array(new __Usual[0]);
		if (oEW == null)
		{
			new ErrorBox(__Usual._NIL, "Unable to write to excel - empty writer").Show();
			return;
		}
		if (oQuery == null)
		{
			new ErrorBox(__Usual._NIL, "Unable to write to excel - empty query object").Show();
			return;
		}
		__Array aRowItem;
		uint nCols = (uint)oQuery.FCount;
		while (!oQuery.EOF)
		{
			aRowItem = new __Array(new __Usual[0]);
			for (c = 1; c <= nCols; c++)
			{
				// NIL fields become empty cells.
				if (oQuery.FieldGet((int)c) == __Usual._NIL)
				{
					Functions.AAdd(aRowItem, "");
				}
				else if (Functions.IsString(oQuery.FieldGet((int)c)))
				{
					// The leading apostrophe makes Excel keep the value as text rather than
					// reinterpret it.
					Functions.AAdd(aRowItem, "'" + Library.Functions.FromDBToString(oQuery.FieldGet((int)c)));
				}
				else
				{
					Functions.AAdd(aRowItem, oQuery.FieldGet((int)c));
				}
			}
			// Advancing the record inside the loop is what moves the query toward EOF and ends the
			// loop.
			oQuery.Skip(1);
			Functions.AAdd(aData, aRowItem);
		}
		if (Functions.Empty(aData) == false)
		{
			if (lFillDownFirst)
			{
				// Sized as rows by the first row's column count; every row built here has FCount
				// columns.
				oEW.FillDown((int)nLastRow, (int)Functions.ALen(aData), (int)Functions.ALen((__Array)aData.__GetElement(0)));
			}
			oEW.FillData(aData, (int)nLastRow);
			nLastRow = nLastRow + Functions.ALen(aData);
		}
	}
}
