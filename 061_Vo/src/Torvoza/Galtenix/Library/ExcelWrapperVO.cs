/*
 * Adapts the Office Excel wrapper base class to VO-style dynamic arrays. Incoming __Array data is
 * converted to rectangular or flat .NET arrays before being passed to the base class, and values
 * read back are converted into new __Array instances. Most overrides simply delegate to the base.
 * The culture hooks store separator character codes and then apply them through SetDecimalSep and
 * SetThousandSep. TryStartExcel turns a failed start into an on-screen error and a false result.
 */
using System;
using System.Data;
using System.Globalization;
using Integration.Office;
using Frontend.Controls.WPF;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using global::Library;



namespace Torvoza.Galtenix.Library
{
public class ExcelWrapperVO : Integration.Office.ExcelWrapperBase, Vo.Library.IExcelWrapper
{

		/// <summary>
		/// Character codes of the separators: the user values come from SetUserCultureProperties,
		/// and the defaults are fixed there. UseDefaultCulture and UseUserCulture pass whatever is
		/// stored, which is 0 until SetUserCultureProperties has run.
		/// </summary>
		int nUserDecimalSeparator;
		int nUserThousandSeparator;
		int nDefaultDecimalSeparator;
		int nDefaultThousandSeparator;

		/// <summary>
		/// Accepts any arguments and ignores them.
		/// </summary>
		[ClipperCallingConvention()]
		public ExcelWrapperVO(params __Usual[] a)
		{
		}
		
		public sealed override void CleanUpExcel()
		{
			base.CleanUpExcel();
		}


		public virtual string DataStartCell {set { SetDataStartCell(value); }}

		/// <summary>
		/// Copies the strings into a new one-dimensional VO array in their original order; an empty
		/// input gives an empty array.
		/// </summary>
		private __Array StringArrayToVOArray(string[] oOriginal)

		{
			int nArraySize = (int)oOriginal.Length;
			__Array VOArray = new __Array();
			if (nArraySize == 0)
            {
				return VOArray;
            }

			for(int i = 1;i <= nArraySize; i++)
            {
			    VOArray.AAdd((__Usual)(oOriginal[i-1]));
			}
			return VOArray;
		}

		/// <summary>
		/// Builds a nested VO array of n1 rows by n2 columns with ArrayNew. Each element is copied
		/// with its indices shifted by the source lower bounds, so a source with lower bounds 1
		/// puts element (1,1) at [0,0].
		/// </summary>
		private __Array ObjectArray2DToVOArray(object[,] oOriginal)
		{
			int nArraySize = (int)oOriginal.Length;
			__Array VOArray = new __Array();
			if (nArraySize == 0)
			{
				return VOArray;
			}
			int n1 = (int)oOriginal.GetLength(0);
			int n2 = (int)oOriginal.GetLength(1);
			VOArray = ArrayNew(new __Usual[] { n1, n2 });
			for (int i = oOriginal.GetLowerBound(0); i <= oOriginal.GetUpperBound(0); i++)
			{
				for (int j = oOriginal.GetLowerBound(1); j <= oOriginal.GetUpperBound(1); j++)
				{
					object oValue = oOriginal.GetValue(i, j);
					VOArray.__SetElement(__Usual.op_Implicit(oValue), new int[] { i - oOriginal.GetLowerBound(0), j - oOriginal.GetLowerBound(1) });
				}
			}
			return VOArray;
		}

		public virtual int OffsetRowStart
		{
			set
			{
				SetOffsetRowStart(value);
			}
		}


		public sealed override int Version
		{
				get
				{
						int i = base.Version;
						return(i);

				}
				
		}

		public virtual int HeaderRowStart        {     set     {         SetHeaderRowStart(value);     }    }
		
		public virtual int SheetNumber      {          set {   SetSheetNumber(value);      }   }

		/// <summary>
		/// Converts SheetNames again on every read, so each call returns a new array.
		/// </summary>
		public virtual __Array Sheets
		{
			get { return StringArrayToVOArray(SheetNames); }

		}

		public sealed override System.Globalization.CultureInfo UserCulture
		{
			get { 
				return base.UserCulture;
			}

		}

		/// <summary>
		/// The nested VO rows are flattened into a rectangular object[,] before the base fills the
		/// sheet from nStartRow.
		/// </summary>
		public virtual void FillData(__Array aData, int nStartRow)
		{
			object[,] oData = VOArrayTo2DObjectArray(aData);
			base.FillData(oData, nStartRow);
		}

        public virtual __Array ReadRow(int nRow, int nFromCol, int nToCol)
        {
			object[] oValues = ReadOneRow(nRow, nFromCol, nToCol);
			return ObjectArrayToVOArray(oValues);
        }

		/// <summary>
		/// Only ExcelWrapperException is caught here; any other exception still propagates to the
		/// caller.
		/// </summary>
		public virtual bool TryStartExcel()
		{
			try
			{
				base.StartExcel();
			}
			catch (ExcelWrapperException e)
			{
				// The inner exception's message is shown as the detail when there is one;
				// otherwise the detail is left empty.
				if (!Empty(__Usual.op_Implicit(e.InnerException)))
				{
					ErrorPresenter oPresenter = new ErrorPresenter(new Frontend.WPF.Utils.UiThreadMarshaller());
					oPresenter.PresentError("", e.Message, e.InnerException.Message);
				}
				else
				{
					ErrorPresenter oPresenter = new ErrorPresenter(new Frontend.WPF.Utils.UiThreadMarshaller());
					oPresenter.PresentError("", e.Message, "");
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// The header rows are converted to string[,], and the base result is passed through
		/// unchanged.
		/// </summary>
		public virtual int FillHeader(__Array aHeaders, bool lBold, bool lItalic, bool lWrapText,
			int nRowHeight, int nBorderColorIndex, int nInteriorColorIndex)
        {
			string[,] aArray = VOArrayTo2DStringArray(aHeaders);
			return base.FillHeader(aArray, lBold, lItalic, lWrapText, nRowHeight, nBorderColorIndex, nInteriorColorIndex);
		}

		public virtual int FillHeader(__Array aHeaders, bool lBold, bool lItalic, bool lWrapText,
			int nRowHeight, int nBorderColorIndex, int nInteriorColorIndex, int nStartRow, int nStartColumn, bool lAddAutoFilter)
		{
			string[,] aArray = VOArrayTo2DStringArray(aHeaders);
			return base.FillHeader(aArray, lBold, lItalic, lWrapText, nRowHeight, nBorderColorIndex, nInteriorColorIndex, nStartRow, nStartColumn, lAddAutoFilter);
		}

		public sealed override bool IsCellsInRangeMerged(int nRow, int nFromCol, int nToCol)
		{
			return base.IsCellsInRangeMerged(nRow, nFromCol, nToCol);
		}

		public sealed override void FillText(string cText, int nRow, int nFontSize)
        {
			base.FillText(cText, nRow, nFontSize);
        }

		public sealed override void FillText(string cText, int nRow, int nFontSize, bool lBold)
		{
			base.FillText(cText, nRow, nFontSize, lBold);
		}

		/// <summary>
		/// aFormats is treated as a flat list with one format string per column, starting at
		/// nStartColumn.
		/// </summary>
		public virtual void FormatColumns(__Array aFormats, int nStartRow, int nStartColumn, int nRows)
        {
			string[] aArray = VOArrayToStringArray(aFormats);
			base.FormatColumns(aArray, nStartRow, nStartColumn, nRows);
        }

		public sealed override void FormatDynDataHeader(int nColumn)
		{
			base.FormatDynDataHeader(nColumn);
		}

		public sealed override void Quit()
		{
			base.Quit();
		}

		/// <summary>
		/// The arguments are ordered column before row, matching ReadMultipleRows; the rectangular
		/// result is rebased to 0-based VO indices.
		/// </summary>
		public virtual __Array ReadRows(int nFromCol, int nFromRow, int nToCol, int nToRow)
        {
			object[,] Result = base.ReadMultipleRows(nFromCol, nFromRow, nToCol, nToRow);
			return ObjectArray2DToVOArray(Result);

        }

		public override bool SetFilePathToOpen(string cFilePath, bool lReadOnly)
        {
			return base.SetFilePathToOpen(cFilePath, lReadOnly);
		}

		public sealed override void ShowExcel()
		{
			base.ShowExcel();
		}



		/// <summary>
		/// Same as StringArrayToVOArray, but each element is wrapped through __Usual.op_Implicit.
		/// </summary>
		private __Array ObjectArrayToVOArray(object[] oOriginal)

		{
			int nArraySize = (int)oOriginal.Length;
			__Array VOArray = new __Array();
			if (nArraySize == 0)
            {
				return VOArray;
            }
			for (int i = 1; i <= nArraySize; i++)
			{
				VOArray.AAdd(__Usual.op_Implicit(oOriginal[i-1]));
			}
			return VOArray;
		}



		/// <summary>
		/// The base runs first, then the first character code of each separator is stored. For
		/// example, a culture with "," as decimal separator and "." as group separator stores 44
		/// and 46, while the defaults are always 46 and 44.
		/// </summary>
		protected sealed override void SetUserCultureProperties(System.Globalization.CultureInfo oCulture)
		{
			string cSep = "";
			base.SetUserCultureProperties(oCulture);
			cSep = oCulture.NumberFormat.NumberGroupSeparator;
			nUserThousandSeparator = (int)Asc(cSep);
			cSep = oCulture.NumberFormat.NumberDecimalSeparator;
			nUserDecimalSeparator = (int)Asc(cSep);
			nDefaultDecimalSeparator = (int)Asc(".");
			nDefaultThousandSeparator = (int)Asc(",");
		}

		/// <summary>
		/// The base switch happens first; the VO separators are then set to "." and ",".
		/// </summary>
		protected sealed override void UseDefaultCulture()
		{
			base.UseDefaultCulture();
			SetDecimalSep((uint)nDefaultDecimalSeparator);
			SetThousandSep((uint)nDefaultThousandSeparator);
		}

		protected sealed override void UseUserCulture()
		{
			base.UseUserCulture();
			SetDecimalSep((uint)nUserDecimalSeparator);
			SetThousandSep((uint)nUserThousandSeparator);
		}

		/// <summary>
		/// The column count is read only from the first row's Length, and every row is read up to
		/// that count. NIL elements become null, and an empty input gives a 0×0 array.
		/// </summary>
		private object[,] VOArrayTo2DObjectArray(__Array aOriginal)
		{
			object[,] aReturn = new object[0, 0];
			int nLength = (int)aOriginal.Length;
			if (nLength == 0)
			{
				return aReturn;
			}
			int nSubLength = (int)Vulcan.__Usual.ToInt(IVarGet(aOriginal[0].ToObject(), "Length"));
			aReturn = new object[nLength, nSubLength];
			for (int i = 1; i <= nLength; i++)
			{
				for (int j = 1; j <= nSubLength; j++)
				{
					__Usual vuValue = aOriginal.__GetElement(new int[] { (i - 1),(j - 1) });
					if (vuValue == __Usual._NIL)
                    {
						aReturn[i-1,j-1] = null;
                    }
                    else
                    {
						aReturn[i - 1, j - 1] = vuValue.ToObject();
					}
				}
			}
			return aReturn;
		}

		/// <summary>
		/// Same layout rules as VOArrayTo2DObjectArray, but non-NIL values are cast to string.
		/// </summary>
		private string[,] VOArrayTo2DStringArray(__Array aOriginal)
		{
			string[,] aReturn = new string[0, 0];
			int nLength = (int)aOriginal.Length;
			if (nLength == 0)
			{
				return aReturn;
			}
			int nSubLength = (int)Vulcan.__Usual.ToInt(IVarGet(aOriginal[0].ToObject(), "Length"));
			aReturn = new string[nLength, nSubLength];
			for (int i = 1; i <= nLength; i++)
			{
				for (int j = 1; j <= nSubLength; j++)
				{
					__Usual vuValue = aOriginal.__GetElement(new int[] { (i - 1),(j - 1) });
					if (vuValue == __Usual._NIL)
					{
						aReturn[i - 1, j - 1] = null;
					}
					else
					{
						aReturn[i - 1, j - 1] = ((string)(vuValue));
					}
				}
			}
			return aReturn;
		}

		/// <summary>
		/// One-dimensional variant; NIL entries become null and all others are cast to string.
		/// </summary>
		private string[] VOArrayToStringArray(__Array aOriginal)
		{
			string[] aReturn = new string[0];
			int nLength = (int)aOriginal.Count;
			if (nLength == 0)
			{
				return aReturn;
			}
			aReturn = new string[nLength];

			for (int i = 1; i <= nLength; i++)
			{
				__Usual vuValue = aOriginal[i-1];
				if (vuValue == __Usual._NIL)
				{
					aReturn[i - 1] = null;
				}
				else
				{
					aReturn[i - 1] = ((string)(vuValue));
				}
			}
			return aReturn;
		}
	}
}
