/*
 * Turns list window contents, SQL query rows and header or footer text into Excel rows through an
 * ExcelWrapperVO. Start must run first because it creates the wrapper that every fill method and
 * StartColumn use, and Show then displays the workbook and cleans up. Each write passes nLastRow
 * to the wrapper and moves it forward by the rows it wrote, so calls stack downward in the order
 * they are made.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

using Torvoza.Galtenix.Library;

namespace Vo.Library
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ExcelListWriter : OfficeWriter
	{
		protected ExcelWrapperVO oEW;

		public virtual ExcelWrapperVO ExcelWrapper
		{
			get
			{
				return oEW;
			}
		}

		/// <summary>
		/// Picks one cell value. For N and Price columns the raw value is kept unless it is an
		/// object: then N takes the display text, and Price unformats that text with a 999,999,999
		/// picture. Empty dates become an empty string and other dates keep their value. Every
		/// other type takes the display text.
		/// </summary>
		public virtual __Usual _ExtractValueFromLVI(Vulcan.VO.ListViewItem oLVI, string cType, __Symbol symAttrib)
		{
			__Usual result;
			result = oLVI.GetValue((__Usual)symAttrib);
			if (cType == "N" || cType == "Price")
			{
				if (VulcanRTFuncs.Functions.IsObject(result))
				{
					if (cType == "N")
						result = oLVI.GetText((__Usual)symAttrib);
					else
						result = VulcanRTFuncs.Functions.Unformat((string)oLVI.GetText((__Usual)symAttrib), "999,999,999", "N");
				}
			}
			else if (VulcanRTFuncs.Functions.IsDate(result))
			{
				if (VulcanRTFuncs.Functions.Empty(result))
					result = (__Usual)"";
			}
			else
			{
				result = oLVI.GetText((__Usual)symAttrib);
			}
			return result;
		}

		public virtual void AppendHeader(string c, int nStyle)
		{
			nLastRow = nLastRow + 1;
			oEW.FillText(c, (int)nLastRow, nStyle, true);
		}

		public virtual bool FillData(__Array aData)
		{
			// Rows are written from the current nLastRow, which then moves by the row count: from
			// 1 with 3 rows it becomes 4.
			oEW.FillData(aData, (int)nLastRow);
			nLastRow = nLastRow + VulcanRTFuncs.Functions.ALen(aData);
			return true;
		}

		public virtual void WriteListWindow(ListWindowCommon oListWindowIn, __Array aColNames, __Array aColTypes)
		{
			__Array aTemp = new __Array(new __Usual[0]);

			if (oEW == null)
				throw new System.ApplicationException("Unable to write to excel - empty writer");

			__Array aRow;
			uint nRows, nCols;
			Vulcan.VO.ListViewItem oLVI;
			__Usual xValue;
			FastSortListView o = oListWindowIn.ListView;

			aRow = new __Array(new __Usual[0]);
			nCols = VulcanRTFuncs.Functions.ALen(aColNames);
			// aColNames, aColTypes and the list view's columns are matched by position. An empty
			// name drops that column from the header and from every data row.
			for (uint j = 1; j <= nCols; j++)
			{
				if (!VulcanRTFuncs.Functions.Empty(aColNames.__GetElement((int)j - 1)))
					VulcanRTFuncs.Functions.AAdd(aRow, aColNames.__GetElement((int)j - 1));
			}

			if (VulcanRTFuncs.Functions.ALen(aRow) == 0)
				return;

			this.nLastRow = this.nLastRow + 1;
			// The header goes one row down, and nLastRow is then replaced by the row FillHeader
			// returns. Column formatting and the data both start from that row.
			this.nLastRow = (uint)this.oEW.FillHeader(new __Array(new __Usual[] { (__Usual)aRow }), true, true, false, 20, 1, 15, (int)this.nLastRow, 1, true);
			nRows = (uint)o.ItemCount;

			oEW.FormatColumns(aColTypes, (int)nLastRow, 0, (int)nRows);

			for (uint i = 1; i <= nRows; i++)
			{
				aRow = new __Array(new __Usual[0]);
				oLVI = (Vulcan.VO.ListViewItem)__Usual.ToObject(o.GetItemAttributes((__Usual)i));
				for (uint j = 1; j <= nCols; j++)
				{
					if (!VulcanRTFuncs.Functions.Empty(aColNames.__GetElement((int)j - 1)))
					{
						__Usual uNameSym = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(o.GetColumn((__Usual)j)), "NameSym");
						if (VulcanRTFuncs.Functions.ALen(aColTypes) >= j && (aColTypes.__GetElement((int)j - 1) == (__Usual)"N" || aColTypes.__GetElement((int)j - 1) == (__Usual)"Price"))
						{
							// The first column and object values use the display text, with Price
							// unformatted to a number. Other numeric values are written raw.
							if (j == 1 || VulcanRTFuncs.Functions.IsObject(oLVI.GetValue(uNameSym)))
							{
								if (aColTypes.__GetElement((int)j - 1) == (__Usual)"N")
									VulcanRTFuncs.Functions.AAdd(aRow, oLVI.GetText(uNameSym));
								else
									VulcanRTFuncs.Functions.AAdd(aRow, VulcanRTFuncs.Functions.Unformat((string)oLVI.GetText(uNameSym), "999,999,999", "N"));
							}
							else
							{
								VulcanRTFuncs.Functions.AAdd(aRow, oLVI.GetValue(uNameSym));
							}
						}
						else
						{
							xValue = oLVI.GetValue(uNameSym);
							if (VulcanRTFuncs.Functions.IsDate(xValue))
							{
								if (VulcanRTFuncs.Functions.Empty(xValue))
									VulcanRTFuncs.Functions.AAdd(aRow, (__Usual)"");
								else
									VulcanRTFuncs.Functions.AAdd(aRow, oLVI.GetText(uNameSym));
							}
							else
							{
								// The leading apostrophe makes Excel keep the text as typed
								// instead of converting it to a number or date.
								VulcanRTFuncs.Functions.AAdd(aRow, (__Usual)"'" + oLVI.GetText(uNameSym));
							}
						}
					}
				}
				VulcanRTFuncs.Functions.AAdd(aTemp, (__Usual)aRow);
			}

			if (!VulcanRTFuncs.Functions.Empty((__Usual)aTemp))
			{
				oEW.FillData(aTemp, (int)nLastRow);
				nLastRow = nLastRow + VulcanRTFuncs.Functions.ALen(aTemp);
			}
		}


		protected uint nLastRow = 1;
		protected string cTemplatePath = "";

		public ExcelListWriter(string cOptionalTemplate)
		{
			cTemplatePath = cOptionalTemplate;
		}

		public ExcelListWriter()
		{
		}

		public virtual void FillGeneratedInfo()
		{
			this.FillGeneratedInfo("", "");
		}

		public override void FillGeneratedInfo(string cName, string cConstructorName)
		{
			// The flag makes the timestamp and generated-by lines appear only once per writer.
			if (lGeneratedInfoFilled)
				return;
			string cTemp = "";
			cTemp = System.DateTime.Now.ToString("f", oEW.UserCulture) + (VulcanRTFuncs.Functions.Empty(cName) ? "" : " - " + cName);
			oEW.FillText(cTemp, (int)(nLastRow + 1), 8);
			oEW.FillText(Languages.Language.GetLang("LANG_GENERATED_BY_GALTENIX"), (int)(nLastRow + 2), 8);
			// From nLastRow 10, the two lines go to rows 11 and 12 and nLastRow becomes 13.
			nLastRow += 3;
			lGeneratedInfoFilled = true;
		}

		public virtual void FillHeader(__Array aHeader, bool lBold = true, bool lItalic = true, bool lWrapText = true, uint nRowHeight = 15, uint nBorderColorIndex = 1, uint nInteriorColorIndex = 15, bool lAddAutoFilter = false)
		{
			nLastRow = (uint)oEW.FillHeader(aHeader, lBold, lItalic, lWrapText, (int)nRowHeight, (int)nBorderColorIndex, (int)nInteriorColorIndex, (int)nLastRow, oEW.DataStartColumn - oEW.OffsetColumnStart, lAddAutoFilter);
		}

		public virtual void WriteQueryResult(SQLQuery oQuery, bool lFillDownFirst)
		{
			__Array aRow = new __Array(new __Usual[0]);
			__Array aTemp;
			uint nCols;

			if (this.oEW == null)
			{
				new Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)"Unable to write to excel - empty writer").Show();
				return;
			}
			else if (oQuery == null)
			{
				new Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)"Unable to write to excel - empty query object").Show();
				return;
			}

			nCols = (uint)oQuery.FCount;
			// Reads from the query's current position up to EOF, so the cursor is left at the end.
			// NIL fields become empty strings, and strings are converted and prefixed with an
			// apostrophe so they stay text.
			while (!oQuery.EOF)
			{
				aTemp = new __Array(new __Usual[0]);
				for (uint i = 1; i <= nCols; i++)
				{
					if (oQuery.FieldGet((int)i) == __Usual._NIL)
						VulcanRTFuncs.Functions.AAdd(aTemp, (__Usual)"");
					else if (VulcanRTFuncs.Functions.IsString(oQuery.FieldGet((int)i)))
						VulcanRTFuncs.Functions.AAdd(aTemp, (__Usual)("'" + global::Library.Functions.FromDBToString(oQuery.FieldGet((int)i))));
					else
						VulcanRTFuncs.Functions.AAdd(aTemp, oQuery.FieldGet((int)i));
				}
				oQuery.Skip(1);
				VulcanRTFuncs.Functions.AAdd(aRow, (__Usual)aTemp);
			}

			if (!VulcanRTFuncs.Functions.Empty((__Usual)aRow))
			{
				// FillDown gets the row count and the first row's column count, and it runs before
				// FillData at the same start row.
				if (lFillDownFirst)
					oEW.FillDown((int)nLastRow, (int)VulcanRTFuncs.Functions.ALen(aRow), (int)VulcanRTFuncs.Functions.ALen((__Array)aRow.__GetElement(0)));
				oEW.FillData(aRow, (int)nLastRow);
				nLastRow += VulcanRTFuncs.Functions.ALen(aRow);
			}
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
			// A new wrapper replaces any earlier one. Returns false if the template path cannot be
			// set, otherwise the result of starting Excel.
			oEW = new ExcelWrapperVO();
			if (!oEW.SetFilePathToOpen(cTemplatePath, false))
				return false;
			return oEW.TryStartExcel();
		}

		public virtual uint StartColumn
		{
			set
			{
				// Requires Start first, since it writes straight into the wrapper.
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
				return !VulcanRTFuncs.Functions.Empty(cTemplatePath);
			}
		}
	}

}
