/*
 * Abstract base for one importable column of a row-based spreadsheet import. A subclass gets the
 * column as letters in DataCol. CheckIfDataColumnIsValid normalises and checks them, and
 * ImportData turns them into a position in the row array and passes that single cell to the
 * subclass's DoImportData. ValidateData converts a raw cell value according to a type code and
 * logs each rejection against this attribute through oLogger. Error state is kept in lError and,
 * when a GUI element is attached, echoed to it through a late-bound "_MarkElement" call. Load and
 * Save are overridden to return false only.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	using System;
	using global::System.Runtime.InteropServices;
	using Vulcan;
	using Vulcan.Internal;
	using Domain.Services;
	using Frontend.Infrastructure;
	using Infrastructure;
	using Infrastructure.DynGUI;
	using Languages;
	using Integration.Office;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class ImportAttribute : DBRecord
	{
		/// <summary>
		/// When true, IncludeInImport reads true whatever lIncludeInImport holds.
		/// </summary>
		protected bool lMandatory;
		/// <summary>
		/// Column letters as entered; CheckIfDataColumnIsValid trims and uppercases this field in
		/// place.
		/// </summary>
		protected string cDataCol = "";
		/// <summary>
		/// Subtracted from the column number so that row arrays starting after the first sheet
		/// column still line up.
		/// </summary>
		protected int nColOffset;
		protected bool lIncludeInImport = false;
		protected MsgLoggerBase oLogger;
		/// <summary>
		/// Set only by CheckIfDataColumnIsValid, so ExcelColAsInt returns 0 until that check has
		/// run and passed.
		/// </summary>
		private bool lDataColIsValid;
		protected object oDataColGUIElement;
		protected bool lError = false;
		/// <summary>
		/// Row handed to the latest ImportData call, kept even when that call rejects it;
		/// ImportDataValue leaves it unchanged.
		/// </summary>
		private Vulcan.__Array aCurrentDataRow;

		/// <summary>
		/// Subclass hook that receives one cell value; the three optional strings arrive only
		/// through ImportDataValue and are null from ImportData.
		/// </summary>
		protected abstract bool DoImportData(DBItem oItem, Vulcan.__Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null);

		public ImportAttribute(string cName, Project oProject) : base(0, oProject)
		{
			this.cName = cName;
		}

		public virtual string AttributeStringId
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// A successful check leaves lError as it was; only ClearError resets it, while a failed
		/// check calls MarkError.
		/// </summary>
		public virtual bool CheckIfDataColumnIsValid()
		{
			cDataCol = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.Upper(cDataCol));
			lDataColIsValid = false;
			if (ExcelWrapperBase.IsValidColumnId(cDataCol))
			{
				lDataColIsValid = true;
			}
			if (!lDataColIsValid)
			{
				MarkError();
			}
			return lDataColIsValid;
		}

		public int ColOffset
		{
			get
			{
				return nColOffset;
			}
			set
			{
				nColOffset = value;
			}
		}

		public virtual string DataCol
		{
			get
			{
				return cDataCol;
			}
			set
			{
				cDataCol = value;
			}
		}

		/// <summary>
		/// 1-based position of the cell in the row array, e.g. column number 5 with offset 2 gives
		/// 3, which ImportData reads as element 2.
		/// </summary>
		public virtual int DataColInRow
		{
			get
			{
				return ExcelColAsInt - nColOffset;
			}
		}

		/// <summary>
		/// Write-only; the stored element later receives "_MarkElement" messages from MarkError and
		/// ClearError.
		/// </summary>
		public virtual object ColGuiElement
		{
			set
			{
				oDataColGUIElement = value;
			}
		}

		public virtual int ExcelColAsInt
		{
			get
			{
				if (!lDataColIsValid)
				{
					return 0;
				}
				else
				{
					return ExcelWrapperBase.ColumnNumberFromAddress(cDataCol);
				}
			}
		}

		/// <summary>
		/// Any arguments are ignored; the flag is cleared first, then the GUI element, if any, is
		/// told to remove its error mark.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void ClearError(params Vulcan.__Usual[] aArgs)
		{
			lError = false;
			if (oDataColGUIElement != null)
			{
				VulcanRTFuncs.Functions.__InternalSend(new Vulcan.__Usual(oDataColGUIElement), "_MarkElement", new Vulcan.__Usual[] { new Vulcan.__Usual((object)MarkType.CLEAR_ERROR) });
			}
		}

		/// <summary>
		/// The getter reads true for a mandatory attribute even after the setter stored false; the
		/// setter raises the change notification on every assignment.
		/// </summary>
		public virtual bool IncludeInImport
		{
			get
			{
				if (IsMandatory)
				{
					return true;
				}
				else
				{
					return lIncludeInImport;
				}
			}
			set
			{
				lIncludeInImport = value;
				OnPropertyChanged("IncludeInImport", false);
			}
		}

		public virtual bool IsMandatory
		{
			get
			{
				return lMandatory;
			}
			set
			{
				lMandatory = value;
			}
		}

		/// <summary>
		/// Uses float.TryParse with the current culture, so separators are read the way that
		/// culture writes them.
		/// </summary>
		protected virtual bool IsStringNumeric(string uValue)
		{
			bool lIsNumeric = false;
			float nParsed;
			lIsNumeric = float.TryParse(uValue, out nParsed);
			return lIsNumeric;
		}

		/// <summary>
		/// Parses text that IsStringNumeric accepted. Digits with one '.' between them are read with
		/// '.' as the decimal separator, as the numeric import column reads them; other text follows
		/// the current culture.
		/// </summary>
		protected double ParseNumericString(string cValue)
		{
			// Example: "3.25" is read as 3.25 even under a culture that uses a comma for decimals,
			// while "1.234,5" does not match the pattern and is left to the current culture.
			return double.Parse(cValue, global::System.Text.RegularExpressions.Regex.IsMatch(cValue, @"^\d+\.\d+$") ? global::System.Globalization.CultureInfo.InvariantCulture : global::System.Globalization.CultureInfo.CurrentCulture);
		}

		public virtual bool IsError
		{
			get
			{
				return lError;
			}
		}

		public virtual string Label
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Reads nothing from the query.
		/// </summary>
		public override bool Load(Vo.Library.SQLQuery oQuery)
		{
			return false;
		}

		public virtual MsgLoggerBase Logger
		{
			set
			{
				oLogger = value;
			}
		}

		/// <summary>
		/// Lets subclasses read other cells of the row currently being imported.
		/// </summary>
		protected virtual Vulcan.__Array CurrentDataRow
		{
			get
			{
				return aCurrentDataRow;
			}
		}

		/// <summary>
		/// Renders options for error messages: {"A","B"} gives "('A', 'B')", a pair entry
		/// {"1","One"} gives "('1', 'One')", and an empty array gives "()". The loop counts from 1
		/// but elements are read 0-based.
		/// </summary>
		protected virtual string _OptionsAsString(Vulcan.__Array aOptions)
		{
			string cOptions = "";
			cOptions = "(";
			uint nLen = VulcanRTFuncs.Functions.ALen(aOptions);
			for (uint nIndex = 1; nIndex <= nLen; nIndex++)
			{
				int nPos = (int)nIndex - 1;
				string cSeparator = nIndex == 1 ? "" : ", ";
				Vulcan.__Usual uEntry;
				if (VulcanRTFuncs.Functions.IsArray(aOptions.__GetElement(nPos)))
				{
					uEntry = (Vulcan.__Usual)(cSeparator + "'") + aOptions.__GetElement(new int[] { nPos, 0 }) + (Vulcan.__Usual)"', '" + aOptions.__GetElement(new int[] { nPos, 1 }) + (Vulcan.__Usual)"'";
				}
				else
				{
					uEntry = (Vulcan.__Usual)(cSeparator + "'") + aOptions.__GetElement(nPos) + (Vulcan.__Usual)"'";
				}
				cOptions = (string)((Vulcan.__Usual)cOptions + uEntry);
			}
			cOptions += ")";
			return cOptions;
		}

		/// <summary>
		/// Rewrites uVal in place to the typed value and returns false after logging one message on
		/// the first failed check. Any check that fails calls oLogger without a null test, so the
		/// logger must be set. An unknown type code matches no case and returns true with uVal
		/// unchanged.
		/// </summary>
		protected virtual bool ValidateData(ref Vulcan.__Usual uVal, string cDataType, Vulcan.__Array aOptionsForSelect)
		{
			bool lOk = true;
			switch (cDataType)
			{
				case "C":
				case "CP":
					// Text types never fail; the value is only converted to a string.
					uVal = (Vulcan.__Usual)global::Library.Functions.FromExcelToString(uVal);
					break;
				case "N":
				case "P":
				{
					// NIL becomes an empty string, which the step below turns into "0", so a blank
					// numeric cell validates as zero.
					if (uVal == Vulcan.__Usual._NIL)
					{
						uVal = (Vulcan.__Usual)"";
					}
					if (VulcanRTFuncs.Functions.IsString(uVal))
					{
						// Spaces are removed, then the text is scanned: digits with at most one
						// comma or dot count as a plain number. "1 234,5" becomes "1234,5" and
						// goes to FromDBToFloat, while "1.234,5" has two separators and stays text
						// for the parse below.
						bool lMayBeNumwithoutCommaSeperator = true;
						string cVal = (string)uVal;
						cVal = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual)cVal, (Vulcan.__Usual)" ", (Vulcan.__Usual)"");
						if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cVal))
						{
							cVal = "0";
						}
						uint nLen = (uint)cVal.Length;
						bool lDotFound = false;
						for (uint nIndex = 1; nIndex <= nLen; nIndex++)
						{
							uint nVal = VulcanRTFuncs.Functions.Asc(VulcanRTFuncs.Functions.SubStr((Vulcan.__Usual)cVal, (Vulcan.__Usual)nIndex, (Vulcan.__Usual)1));
							if (nVal == 44 || nVal == 46) // komma, punkt
							{
								if (lDotFound)
								{
									lMayBeNumwithoutCommaSeperator = false;
									break;
								}
								lDotFound = true;
							}
							else if (nVal < 48 || nVal > 57) // not 0 - 9
							{
								lMayBeNumwithoutCommaSeperator = false;
								break;
							}
						}
						if (lMayBeNumwithoutCommaSeperator)
						{
							uVal = (Vulcan.__Usual)global::Library.Functions.FromDBToFloat((Vulcan.__Usual)cVal);
						}
					}
					double nParsed;
					// Whatever uVal now holds, number or text, is rendered with AsString and must
					// parse as a double under the current culture.
					if (!double.TryParse(VulcanRTFuncs.Functions.AsString(uVal), out nParsed))
					{
						oLogger.LogErrCol(this, Language.GetLang("LANG_ISNOTNUMERIC") + ": " + VulcanRTFuncs.Functions.AsString(uVal));
						lOk = false;
						break;
					}
					// For type P the value is run through FromDBToFloat again; zero passes and
					// only negatives are rejected.
					if (cDataType == "P")
					{
						uVal = (Vulcan.__Usual)global::Library.Functions.FromDBToFloat(uVal);		// bestimmt das richtige Format
						if (uVal < (Vulcan.__Usual)0)
						{
							oLogger.LogErrCol(this, Language.GetLang("LANG_POSITIVE_PRICE") + ": " + VulcanRTFuncs.Functions.AsString(uVal));
							lOk = false;
							break;
						}
					}
					break;
				}
				case "I":
				case "IP":
				{
					// Unlike N, an integer column rejects a blank or NIL cell as a missing number
					// instead of reading it as zero.
					if (uVal == Vulcan.__Usual._NIL)
					{
						uVal = (Vulcan.__Usual)"";
					}
					if (VulcanRTFuncs.Functions.IsString(uVal))
					{
						string cVal = (string)uVal;
						cVal = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual)cVal, (Vulcan.__Usual)" ", (Vulcan.__Usual)"");
						if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cVal))
						{
							oLogger.LogErrCol(this, Language.GetLang("LANG_NUMBER_NOT_PROVIDED"));
							lOk = false;
							break;
						}
						double dVal;
						if (double.TryParse((string)uVal, out dVal))
						{
							uVal = (Vulcan.__Usual)global::Library.Functions.FromDBToInt((Vulcan.__Usual)cVal);
						}
						else
						{
							oLogger.LogErrCol(this, Language.GetLang("LANG_ISNOTNUMERIC") + ": " + VulcanRTFuncs.Functions.AsString(uVal));
							lOk = false;
							break;
						}
					}
					// Values that are still not numeric, such as dates, are rejected here. 2.5
					// fails because Floor gives 2, while 3.0 passes and is stored as the float 3.
					if (VulcanRTFuncs.Functions.IsNumeric(uVal))
					{
						if (Vulcan.__Usual.__InexactNotEquals(VulcanRTFuncs.Functions.Floor(uVal), uVal))
						{
							oLogger.LogErrCol(this, Language.GetLang("LANG_NUMBER_NOT_INTEGER"));
							lOk = false;
							break;
						}
						uVal = (Vulcan.__Usual)(Vulcan.__VOFloat)VulcanRTFuncs.Functions.Floor(uVal);
					}
					else
					{
						oLogger.LogErrCol(this, Language.GetLang("LANG_ISNOTNUMERIC") + ": " + VulcanRTFuncs.Functions.AsString(uVal));
						lOk = false;
						break;
					}
					// IP allows zero; only values below zero are rejected.
					if (cDataType == "IP" && uVal < (Vulcan.__Usual)0)
					{
						oLogger.LogErrCol(this, Language.GetLang("LANG_NUMBER_MUST_BE_POSITIVE"));
						lOk = false;
						break;
					}
					break;
				}
				case "D":
				{
					// DateIsValid is set to true when the value cannot be read as a date, and it
					// triggers the error below.
					bool DateIsValid = false;
					if (uVal == Vulcan.__Usual._NIL)
					{
						// NIL and blank strings become an empty date instead of an error; other
						// strings go through DateTime.TryParse with the current culture.
						uVal = (Vulcan.__Usual)new Vulcan.__VODate(0L);
					}
					else if (VulcanRTFuncs.Functions.IsString(uVal))
					{
						string cDateTime = (string)uVal;
						if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cDateTime))
						{
							uVal = (Vulcan.__Usual)new Vulcan.__VODate(0L);
						}
						else
						{
							DateTime tDateTime;
							if (DateTime.TryParse(cDateTime, out tDateTime))
							{
								uVal = (Vulcan.__Usual)(Vulcan.__VODate)tDateTime;
							}
							else
							{
								DateIsValid = true;
							}
						}
					}
					else if (!VulcanRTFuncs.Functions.IsDate(uVal))
					{
						DateIsValid = true;
					}
					if (DateIsValid)
					{
						oLogger.LogErrCol(this, Language.GetLang("LANG_NOTDATE") + ": " + VulcanRTFuncs.Functions.AsString(uVal));
						lOk = false;
						break;
					}
					break;
				}
				case "S":
				case "SO":
				{
					// The cell text is compared with each option. A pair entry matches on either
					// element and always stores its second element, and a plain entry stores
					// itself.
					string cSel = global::Library.Functions.FromExcelToString(uVal);
					bool lFound = false;
					uint nOptions = VulcanRTFuncs.Functions.ALen(aOptionsForSelect);
					for (uint nIndex = 1; nIndex <= nOptions; nIndex++)
					{
						int nPos = (int)nIndex - 1;
						if (VulcanRTFuncs.Functions.IsArray(aOptionsForSelect.__GetElement(nPos)))
						{
							// Search for the value or for the option
							if (aOptionsForSelect.__GetElement(new int[] { nPos, 0 }) == (Vulcan.__Usual)cSel || aOptionsForSelect.__GetElement(new int[] { nPos, 1 }) == (Vulcan.__Usual)cSel)
							{
								uVal = aOptionsForSelect.__GetElement(new int[] { nPos, 1 });
								lFound = true;
								break;
							}
						}
						else
						{
							if (aOptionsForSelect.__GetElement(nPos) == (Vulcan.__Usual)cSel)
							{
								uVal = aOptionsForSelect.__GetElement(nPos);
								lFound = true;
								break;
							}
						}
					}
					// Type S accepts a blank cell and leaves uVal as it was, while SO requires a
					// match.
					if (cDataType == "S" && VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cSel))
					{
						lFound = true;
					}
					if (!lFound)
					{
						oLogger.LogErrCol(this, global::Library.Functions.StringMergeArray(Language.GetLang("LANG_IS_NOT_VALID_OPTION"), new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)("'" + cSel + "'"), (Vulcan.__Usual)_OptionsAsString(aOptionsForSelect) })));
						lOk = false;
						break;
					}
					break;
				}
				case "L":
				{
					bool lVal;
					if (VulcanRTFuncs.Functions.IsLogic(uVal))
					{
						lVal = (bool)uVal;
					}
					else
					{
						// Values that are not logical are matched against these lists. The first
						// letters of the yes and no words are added only when they differ, so a
						// single letter never maps to both lists.
						Vulcan.__Array aTrue = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"1", (Vulcan.__Usual)"TRUE", (Vulcan.__Usual)"X", (Vulcan.__Usual)Language.GetLang("LANG_YES") });
						Vulcan.__Array aFalse = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"0", (Vulcan.__Usual)"FALSE", (Vulcan.__Usual)"", (Vulcan.__Usual)Language.GetLang("LANG_ANSWER_NO") });
						if (VulcanRTFuncs.Functions.Left(Language.GetLang("LANG_YES"), 1u) != VulcanRTFuncs.Functions.Left(Language.GetLang("LANG_ANSWER_NO"), 1u))
						{
							VulcanRTFuncs.Functions.AAdd(aTrue, (Vulcan.__Usual)VulcanRTFuncs.Functions.Left(Language.GetLang("LANG_YES"), 1u));
							VulcanRTFuncs.Functions.AAdd(aFalse, (Vulcan.__Usual)VulcanRTFuncs.Functions.Left(Language.GetLang("LANG_ANSWER_NO"), 1u));
						}
						string cVal = global::Library.Functions.FromExcelToString(uVal);
						// UpperMatchBlock compares in upper case, so "x" matches "X" and becomes
						// true, and a blank cell matches "" and becomes false.
						if (VulcanRTFuncs.Functions.AScanExact((Vulcan.__Usual)aTrue, (Vulcan.__Usual)(Vulcan.Codeblock)new UpperMatchBlock(cVal)) != 0u)
						{
							lVal = true;
						}
						else if (VulcanRTFuncs.Functions.AScanExact((Vulcan.__Usual)aFalse, (Vulcan.__Usual)(Vulcan.Codeblock)new UpperMatchBlock(cVal)) != 0u)
						{
							lVal = false;
						}
						else
						{
							oLogger.LogErrCol(this, global::Library.Functions.StringMergeArray(Language.GetLang("LANG_IS_NOT_VALID_OPTION"), new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)("'" + cVal + "'"), (Vulcan.__Usual)(_OptionsAsString(aTrue) + " " + Language.GetLang("LANG_OR") + " " + _OptionsAsString(aFalse)) })));
							lOk = false;
							break;
						}
					}
					uVal = (Vulcan.__Usual)lVal;
					break;
				}
			}
			return lOk;
		}

		/// <summary>
		/// Performs no write.
		/// </summary>
		public override bool Save()
		{
			return false;
		}

		/// <summary>
		/// The row is stored before the checks, so CurrentDataRow reflects it even when the result
		/// is false. An empty row, a missing item or an unset logger return false without calling
		/// DoImportData.
		/// </summary>
		public bool ImportData(DBItem oItem, Vulcan.__Array aDataRow)
		{
			aCurrentDataRow = aDataRow;
			bool lSuccess = false;
			if (aDataRow == null || VulcanRTFuncs.Functions.ALen(aDataRow) == 0)
			{
				lSuccess = false;
			}
			else if (oItem == null || oLogger == null)
			{
				lSuccess = false;
			}
			else
			{
				lSuccess = DoImportData(oItem, aDataRow.__GetElement(DataColInRow - 1), null, null, null);
			}
			return lSuccess;
		}

		/// <summary>
		/// Skips the column lookup and hands a value supplied by the caller straight to
		/// DoImportData, with the same item and logger preconditions as ImportData.
		/// </summary>
		public bool ImportDataValue(DBItem oItem, object oValue, string cUType = null, string cUName = null, string cUPrefix = null)
		{
			bool lSuccess = false;
			if (oItem == null || oLogger == null)
			{
				lSuccess = false;
			}
			else
			{
				lSuccess = DoImportData(oItem, new Vulcan.__Usual(oValue), cUType, cUName, cUPrefix);
			}
			return lSuccess;
		}

		/// <summary>
		/// Arguments are ignored; sets the flag, then marks the GUI element, if one is attached,
		/// with the error mark.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void MarkError(params Vulcan.__Usual[] aArgs)
		{
			lError = true;
			if (oDataColGUIElement != null)
			{
				VulcanRTFuncs.Functions.__InternalSend(new Vulcan.__Usual(oDataColGUIElement), "_MarkElement", new Vulcan.__Usual[] { new Vulcan.__Usual((object)MarkType.ERROR) });
			}
		}

		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		private sealed class UpperMatchBlock : Vulcan.Codeblock
		{
			private readonly string cValue;

			internal UpperMatchBlock(string cValue) : base(1)
			{
				this.cValue = cValue;
			}

			public override Vulcan.__Usual Eval(params Vulcan.__Usual[] aArgs)
			{
				Vulcan.__Usual uEntry = Vulcan.Codeblock._BlockArg(aArgs, 0);
				return (Vulcan.__Usual)(VulcanRTFuncs.Functions.Upper((string)uEntry) == VulcanRTFuncs.Functions.Upper(cValue));
			}
		}
	}
}
