/*
 * Holds one attribute's description (label, SQL select and join fragments, format code, access
 * symbols, width, options) and turns it on request into the objects other code works with: a
 * search attribute, a record list column, an export attribute or an import attribute. Each
 * conversion first replaces the placeholder "XX" in the SQL fragments with the caller's table
 * prefix. The search conversion also replaces "YY" with "Search", and the list conversion removes
 * "YY". The format code in cFormatType picks which concrete class is built. The write-only flag
 * properties can turn off the search or import conversion, supply a ready-made import attribute,
 * or force the extra export variant.
 */
using System;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class AllAttribInfo
	
	{
	
		/// <summary>
		/// When true, AsExportAttribute builds an ExportAttributeExtra, which carries the join,
		/// even if nSymVarType is not 3.
		/// </summary>
		private bool lExportAsExtraAttribute;
		
		
		protected string cName = "";
		
		
		protected int nPermissionGroup;
		
		
		protected int nIncludeOption;
		
		
		protected __Symbol symVarAccess;
		
		
		/// <summary>
		/// The value 3 sends AsDBRecordListColumn and AsExportAttribute to their Extra variants,
		/// which carry the SQL and join. Any other value is passed on unchanged to
		/// DBRecordListColumn with the access and extra symbols.
		/// </summary>
		public int nSymVarType;
		
		
		protected __Symbol symVarExtra;
		
		
		protected __Usual uParam;
		
		
		protected int nWidth;
		
		
		/// <summary>
		/// Format code read by every As... method: CP, C, P, N, I, D, DT, L, S or SO. With any
		/// other code there is no search attribute, no import attribute, and the list column falls
		/// back to "C" with a warning.
		/// </summary>
		protected string cFormatType = "";
		
		
		/// <summary>
		/// SQL select fragment that may contain the placeholders XX (table prefix) and YY (context
		/// suffix). These are substituted per conversion and never in the stored field.
		/// </summary>
		protected string cSelect = "";
		
		
		protected string cSelectAs = "";
		
		
		protected string cTableAndJoin = "";
		
		
		protected bool lLeftJoin;
		
		
		protected __Array aJoinParams;
		
		
		protected __Array aValueOptions;
		
		
		/// <summary>
		/// Optional replacement select, used only by AsAbstractSimpleSearchAttribute for the L, S
		/// and SO format codes. An empty value means the normal select is used.
		/// </summary>
		public string cSpesialSelectForSearchSelect = "";
		
		
		protected int nExportType;
		
		
		protected bool lCanImportAttribute;
		
		
		protected bool lCanSearchAttribute;
		
		
		/// <summary>
		/// When set, AsImportAttribute returns this object in place of a generated
		/// SimpleImportAttribute, as long as import is still enabled.
		/// </summary>
		protected ImportAttribute oCustomImportAttribute;
		
		
		public virtual bool ExportAsExtraAttribute
		{
			get
			{
				return lExportAsExtraAttribute;
			}
			set
			{
				lExportAsExtraAttribute = value;
			}
		}
		public virtual ImportAttribute CustomImportAttribute
		{
			set
			{
				oCustomImportAttribute = value;
			}
		}
		public virtual bool CanImportAttribute
		{
			set
			{
				lCanImportAttribute = value;
			}
		}
		public virtual bool CanSearchAttribute
		{
			set
			{
				lCanSearchAttribute = value;
			}
		}
		/// <summary>
		/// Clears the string fields, then stores every argument as given. Search and import start
		/// enabled, and the extra-export flag starts false.
		/// </summary>
		public AllAttribInfo(string cName, int nPermissionGroup, int nIncludeOption, __Symbol symVarAccess, int nSymVarType, __Symbol symVarExtra, __Usual uParam, int nWidth, string cFormatType, string cSelect, string cSelectAs, string cTableAndJoin, bool lLeftJoin, __Array aJoinParams, __Array aValueOptions, int nExportType)
		{
			
			this.cName = "";
			this.cFormatType = "";
			this.cSelect = "";
			this.cSelectAs = "";
			this.cTableAndJoin = "";
			cSpesialSelectForSearchSelect = "";
			
			this.cName = cName;
			this.nPermissionGroup = nPermissionGroup;
			this.nIncludeOption = nIncludeOption;
			this.symVarAccess = symVarAccess;
			this.nSymVarType = nSymVarType;
			this.symVarExtra = symVarExtra;
			this.uParam = uParam;
			this.nWidth = nWidth;
			this.cFormatType = cFormatType;
			this.cSelect = cSelect;
			this.cSelectAs = cSelectAs;
			this.cTableAndJoin = cTableAndJoin;
			this.lLeftJoin = lLeftJoin;
			this.aJoinParams = aJoinParams;
			this.aValueOptions = aValueOptions;
			this.nExportType = nExportType;
			lCanImportAttribute = true;
			lCanSearchAttribute = true;
			return;
		}
		/// <summary>
		/// Replaces the join text and its parameters. Conversions called after this use the new
		/// join.
		/// </summary>
		public virtual void SetJoinExpression(string cTableAndJoin, __Array aJoinParams)
		{
			this.cTableAndJoin = cTableAndJoin;
			this.aJoinParams = aJoinParams;
			return;
		}
		/// <summary>
		/// Returns null when searching is turned off or the format code is not one of those handled
		/// below. XX is replaced before YY, so a prefix that itself contains "YY" also gets
		/// rewritten. Example: select "XX.name_YY" with prefix "t1" gives "t1.name_Search".
		/// </summary>
		public virtual AbstractSimpleSearchAttribute AsAbstractSimpleSearchAttribute(Project oProject, string cTablePrefix)
		{
			AbstractSimpleSearchAttribute oValue = null;
			string cSelectForSearch = "";
			string cSelectAsForSearch = "";
			string cTableAndJoinForSearch = "";
			if (lCanSearchAttribute)
			{
				cSelectForSearch = VulcanRTFuncs.Functions.StrTran(cSelect, "XX", cTablePrefix);
				cSelectAsForSearch = VulcanRTFuncs.Functions.StrTran(cSelectAs, "XX", cTablePrefix);
				cTableAndJoinForSearch = VulcanRTFuncs.Functions.StrTran(cTableAndJoin, "XX", cTablePrefix);
				cSelectForSearch = VulcanRTFuncs.Functions.StrTran(cSelectForSearch, "YY", "Search");
				cSelectAsForSearch = VulcanRTFuncs.Functions.StrTran(cSelectAsForSearch, "YY", "Search");
				cTableAndJoinForSearch = VulcanRTFuncs.Functions.StrTran(cTableAndJoinForSearch, "YY", "Search");
				if (cFormatType == "CP" || cFormatType == "C")
				{
					oValue = new SimpleTextSearchAttribute(oProject, cName, cSelectForSearch, cTableAndJoinForSearch, lLeftJoin, aJoinParams);
				}
				else if (cFormatType == "P" || cFormatType == "N")
				{
					oValue = new SimpleNumericSearchAttribute(oProject, cName, cSelectForSearch, cTableAndJoinForSearch, lLeftJoin, aJoinParams);
				}
				else if (cFormatType == "I")
				{
					oValue = new SimpleIntegerSearchAttribute(oProject, cName, cSelectForSearch, cTableAndJoinForSearch, lLeftJoin, aJoinParams);
				}
				else if (cFormatType == "D" || cFormatType == "DT")
				{
					oValue = new SimpleDateSearchAttribute(oProject, cName, cSelectForSearch, cTableAndJoinForSearch, lLeftJoin, aJoinParams);
				}
				else if (cFormatType == "L")
				{
					// For the L code a non-empty special select fully replaces the normal select,
					// with the same XX/YY substitution.
					if (!VulcanRTFuncs.Functions.Empty(cSpesialSelectForSearchSelect))
					{
						cSelectForSearch = VulcanRTFuncs.Functions.StrTran(cSpesialSelectForSearchSelect, "XX", cTablePrefix);
						cSelectForSearch = VulcanRTFuncs.Functions.StrTran(cSelectForSearch, "YY", "Search");
					}
					oValue = new SimpleLogicSearchAttribute(oProject, cName, cSelectForSearch, cTableAndJoinForSearch, lLeftJoin, aJoinParams);
				}
				else if (cFormatType == "S" || cFormatType == "SO")
				{
					__Array aOptionsForSelect = null;
					string cSpesialSelectForSearchSelectForThisLine = string.Empty;
					// For S and SO the special select is passed as a separate argument, and the
					// normal select is still used as the main select.
					if (!VulcanRTFuncs.Functions.Empty(cSpesialSelectForSearchSelect))
					{
						cSpesialSelectForSearchSelectForThisLine = VulcanRTFuncs.Functions.StrTran(cSpesialSelectForSearchSelect, "XX", cTablePrefix);
						cSpesialSelectForSearchSelectForThisLine = VulcanRTFuncs.Functions.StrTran(cSpesialSelectForSearchSelectForThisLine, "YY", "Search");
					}
					if (cFormatType == "S")
					{
						// S puts one extra option in front of the value options: the LANG_NOTSET
						// text paired with an empty value. SO uses the options unchanged.
						aOptionsForSelect = global::Library.Functions.ArrayMerge(new __Array(new __Usual[] {new __Array(new __Usual[] {Languages.Language.GetLang("LANG_NOTSET"), ""})}), aValueOptions);
					}
					else
					{
						aOptionsForSelect = aValueOptions;
					}
					oValue = new SimpleSelectionSearchAttribute(oProject, cName, cSelectForSearch, cTableAndJoinForSearch, lLeftJoin, aJoinParams, aOptionsForSelect, cSpesialSelectForSearchSelectForThisLine);
				}
			}
			else
			{
				oValue = null;
			}
			return oValue;
		}
		public virtual DBRecordListColumn AsDBRecordListColumn(string cTablePrefix)
		{
			DBRecordListColumn oValue;
			
			string cNewFormatType = "";
			string cSelectForBrowser = "";
			string cSelectAsForBrowser = "";
			string cTableAndJoinForBrowser = "";
			if (cFormatType == "CP" || cFormatType == "C" || cFormatType == "L" || cFormatType == "S" || cFormatType == "SO")
			{
				cNewFormatType = "C";
			}
			else if (cFormatType == "D" || cFormatType == "DT")
			{
				cNewFormatType = cFormatType;
			}
			else if (cFormatType == "P")
			{
				cNewFormatType = "Price";
			}
			else if (cFormatType == "N")
			{
				cNewFormatType = "N";
			}
			else if (cFormatType == "I")
			{
				cNewFormatType = "I";
			}
			else
			{
				cNewFormatType = "C";
				global::Library.Functions.DebugOutput(new __Usual[] {"WARNING: Unknown type ", cFormatType, " Using C as default"});
			}
			// Only this branch substitutes placeholders, with XX replaced by the prefix and YY
			// removed. For example "XX.code_YY" with prefix "t1" becomes "t1.code_".
			if (nSymVarType == 3)
			{
				cSelectForBrowser = VulcanRTFuncs.Functions.StrTran(cSelect, "XX", cTablePrefix);
				cSelectAsForBrowser = VulcanRTFuncs.Functions.StrTran(cSelectAs, "XX", cTablePrefix);
				cTableAndJoinForBrowser = VulcanRTFuncs.Functions.StrTran(cTableAndJoin, "XX", cTablePrefix);
				cSelectForBrowser = VulcanRTFuncs.Functions.StrTran(cSelectForBrowser, "YY", "");
				cSelectAsForBrowser = VulcanRTFuncs.Functions.StrTran(cSelectAsForBrowser, "YY", "");
				cTableAndJoinForBrowser = VulcanRTFuncs.Functions.StrTran(cTableAndJoinForBrowser, "YY", "");
				oValue = new DBRecordListColumnExtra(cName, symVarAccess, nWidth, cNewFormatType, nIncludeOption, nPermissionGroup, cSelectForBrowser, cSelectAs, cTableAndJoinForBrowser, lLeftJoin, aJoinParams);
			}
			else
			{
				// Non-extra columns get a positional array in which the access and extra symbols
				// are converted to strings. The SQL and join fields are not passed on.
				oValue = new DBRecordListColumn(new __Usual[] {cName, VulcanRTFuncs.Functions.Symbol2String(symVarAccess), nSymVarType, VulcanRTFuncs.Functions.Symbol2String(symVarExtra), uParam, nWidth, cNewFormatType, nIncludeOption, nPermissionGroup});
			}
			return oValue;
		}
		/// <summary>
		/// Only XX is replaced here, so any YY in the select or join is passed through as is.
		/// </summary>
		public virtual ExportAttribute AsExportAttribute(string cTablePrefix)
		{
			ExportAttribute oValue;
			
			string cSelectForExport = "";
			string cTableAndJoinForExport = "";
			cSelectForExport = VulcanRTFuncs.Functions.StrTran(cSelect, "XX", cTablePrefix);
			cTableAndJoinForExport = VulcanRTFuncs.Functions.StrTran(cTableAndJoin, "XX", cTablePrefix);
			if (cFormatType == "CP")
			{
				// CP values are prefixed in SQL with a quote-character literal. For example
				// "t1.code" becomes "E'\''||t1.code", so each exported value starts with an
				// apostrophe.
				cSelectForExport = "E'\\''||" + cSelectForExport;
			}
			else if (cFormatType == "L")
			{
				// L becomes a CASE expression: TRUE yields the localized yes text, and any other
				// value, NULL included, yields the no text. Quotes in the texts are doubled so the
				// SQL literal stays valid, and a null text becomes empty.
				cSelectForExport = string.Format("CASE WHEN {0} IS TRUE THEN '" + ((string) Languages.Language.GetLang("LANG_YES") ?? "").Replace("'", "''") + "' ELSE '" + ((string) Languages.Language.GetLang("LANG_ANSWER_NO") ?? "").Replace("'", "''") + "' END", cSelectForExport);
			}
			if (nSymVarType == 3 || ExportAsExtraAttribute)
			{
				oValue = new ExportAttributeExtra(cSelectForExport, cSelectAs, cName, nIncludeOption, nExportType, cFormatType, cTableAndJoinForExport, aJoinParams);
			}
			else
			{
				oValue = new ExportAttribute(cSelectForExport, cSelectAs, cName, nIncludeOption, nExportType, cFormatType);
			}
			return oValue;
		}
		/// <summary>
		/// Checks run in order: import disabled returns null, a custom attribute wins next, then
		/// the scalar codes get a SimpleImportAttribute without options. S and SO get one with
		/// aValueOptions, and an unknown code writes a debug error and returns null.
		/// </summary>
		public virtual ImportAttribute AsImportAttribute(Project oProject)
		{
			ImportAttribute oValue;
			if (!lCanImportAttribute)
			{
				oValue = null;
			}
			else if (oCustomImportAttribute != null)
			{
				oValue = oCustomImportAttribute;
			}
			else if (cFormatType == "CP" || cFormatType == "C" || cFormatType == "P" || cFormatType == "N" || cFormatType == "I" || cFormatType == "L" || cFormatType == "D" || cFormatType == "DT")
			{
				oValue = new SimpleImportAttribute(cName, symVarAccess, cFormatType, oProject, (__Array) null);
			}
			else if (cFormatType == "S" || cFormatType == "SO")
			{
				oValue = new SimpleImportAttribute(cName, symVarAccess, cFormatType, oProject, aValueOptions);
			}
			else
			{
				global::Library.Functions.DebugOutput(new __Usual[] {"ERROR - unknown format type - not returning import attribute for it: ", cFormatType, cName, symVarAccess});
				oValue = null;
			}
			return oValue;
		}
	
	}
}
