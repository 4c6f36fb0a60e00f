/*
 * Holds the project for report managers and converts report options between "&Label=value" text
 * and the fields of a DynamicFlagWindow. ExtractOptionsFromFlagWindow writes the pairs, keyed by
 * each field's label. FillOptionToFlagWindow and FillExcelOptionsInFlagWindow read them back with
 * matching per-type conversions: a logical as TRUE, a date as DToS text, associated data through
 * the Utils string-array helpers. Changing a format on one side therefore needs the same change on
 * the other. UrlEncode escapes option text for a URL, and ResetOptionWindowControls clears every
 * field.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Vo.ProjectLibrary;
using Domain.DynGui;
using Infrastructure;
using Integration.Excel;
using System.Windows.Shell;
using System.Diagnostics;
using System.Windows;
namespace Torvoza.Galtenix.Frontend.WPF.Reports {
	[Vulcan.Design.PRGAttribute ("")]
	[System.Runtime.InteropServices.StructLayout (System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class ReportManager {
		/// <summary>
		/// This field is set only by the constructor, and subclasses read the connection, user,
		/// application data and shell window from it.
		/// </summary>
		protected Torvoza.Galtenix.Classes.Project oProject;
		
		[System.Diagnostics.DebuggerStepThroughAttribute ()]
		[Vulcan.Internal.ClipperCallingConvention (new string[] {
			"oProject"})]
		public ReportManager (params Vulcan.__Usual[] a){unchecked {
			var Usual_ = Vulcan.__Usual.Empty;
			// A null or empty argument list leaves Usual_ empty, so oProject is taken from an
			// empty usual.
			if (a != (Vulcan.__Usual[]) null && a.Length > 0)
				Usual_ = a [0];
			oProject = (Torvoza.Galtenix.Classes.Project)Vulcan.__Usual.ToObject (Usual_);
		}}
		
		public string ExtractOptionsFromFlagWindow (Vo.ProjectLibrary.DynamicFlagWindow oDynFlagWin){unchecked {
			var lFound = true;
			var cReturn = default (string);
			var cOptions = "";
			var cLine = "";
			// An empty window yields an empty string, and no pairs are appended.
			if (VulcanRTFuncs.Functions.Empty (Vulcan.__Usual.op_Implicit (oDynFlagWin)))
			{
				return "";
			}
		
			var oAGUI = oDynFlagWin.GUIElementCollection.GetGUIElementsFlatNoFixedText (false);
			var nFin = VulcanRTFuncs.Functions.ALen (oAGUI);
			// The element list is walked with a 1-based counter, while __GetElement takes the
			// zero-based index i - 1.
			for (var i = 1; i <= nFin; i++)
			{
				var fc = default (Domain.DynGui.FieldCache);
				var oGUI = (Vo.ProjectLibrary.GUIElement)Vulcan.__Usual.ToObject (oAGUI.__GetElement(i - 1));
				fc = oGUI.FieldCache;
			
			
				// Fields that are disabled or have empty values are skipped. Empty is true for a
				// false logical, so unchecked boxes never appear, and a checked one is written as
				// TRUE.
				if (VulcanRTFuncs.Functions.Empty (oGUI.Value) == false && oGUI.Enabled == true)
				{
					cLine = "";
			
					if (fc.Type == Infrastructure.FieldDataType._ftLogical && (VulcanRTFuncs.Functions.IsLogic (oGUI.Value) && Vulcan.__Usual.op_Implicit (oGUI.Value) == lFound))
					{
						cLine = "TRUE";
					}
			
					else if (fc.Type == Infrastructure.FieldDataType._ftDate)
					{
						// DToS gives YYYYMMDD text, which SToD in the fill methods turns back into
						// a date.
						cLine = VulcanRTFuncs.Functions.AllTrim (VulcanRTFuncs.Functions.DToS ((Vulcan.__VODate)oGUI.Value));
					}
					else if (fc.Type == Infrastructure.FieldDataType._ftAssociatedData && VulcanRTFuncs.Functions.Empty (oGUI.Value) == false && VulcanRTFuncs.Functions.__InternalSend (oGUI.Value, "GetType", new Vulcan.__Usual[0]) == Vulcan.__Usual.op_Implicit (typeof (string[])))
					{
						// Only string[] values go through StringArrayToString. The fill methods
						// convert associated data back only when the text is wrapped in braces.
						cLine = Infrastructure.Utils.StringArrayToString ((string[])Vulcan.__Usual.ToObject (oGUI.Value));
					}
			
					else
					{
						cLine = VulcanRTFuncs.Functions.AsString (oGUI.Value);
					}
			
					// For example, a field labelled "qty" holding 5 adds "&qty=5". Values are not
					// escaped here, so a value containing '&' would split into two pairs when read
					// back.
					cOptions += "&" + ((Domain.DynGui.DynDataCache)fc).Label;
					cOptions += "=" + cLine;
				}
			}
		
			cReturn = cOptions;
			return cReturn;
		}}
		
		public void ResetOptionWindowControls (Vo.ProjectLibrary.DynamicFlagWindow oDynFlagWin){unchecked {
			
			// A window without a collection is left untouched.
			if (((Vo.ProjectLibrary.DynamicFlagWindow)oDynFlagWin).GUIElementCollection == null)
			{
				return;
			}
		
			var aGUI = ((Vo.ProjectLibrary.DynamicFlagWindow)oDynFlagWin).GUIElementCollection.GetGUIElementsFlatNoFixedText (true);
			var nLen = (int)VulcanRTFuncs.Functions.ALen (aGUI);
			for (var i = 1; i <= nLen; i = i + 1)
			{
				var oGUI = (Vo.ProjectLibrary.GUIElement)Vulcan.__Usual.ToObject(aGUI.__GetElement (i - 1));
				oGUI.Clear (new Vulcan.__Usual[0]);
			}
		}}
		
		/// <summary>
		/// '%' is replaced first so that the escapes added later are not escaped again. For
		/// example, "5%." becomes "5%25." and then "5%25%2E"; in the reverse order the result would
		/// be "5%25%252E".
		/// </summary>
		protected static string UrlEncode (string cString){unchecked {
			// replace '%' first
			cString = cString.Replace ("%", "%25");
			// new lines are a nice eol marker. Don't change
			cString = cString.Replace (Environment.NewLine, "%0A");
			var cReturn = default (string);
			// Letters, digits, space, '-', '&' and '=' are not listed, so they pass through
			// unchanged and the "&Label=value" structure survives. Listed Latin-1 characters
			// become their single-byte code, for example "é" becomes "%E9"; other characters are
			// left as they are.
			var oString = new StringBuilder (cString);
			oString.Replace ("!", "%21");
			oString.Replace ("\"", "%22");
			oString.Replace ("#", "%23");
			oString.Replace ("$", "%24");
			oString.Replace ("\'", "%27");
			oString.Replace ("(", "%28");
			oString.Replace (")", "%29");
			oString.Replace ("*", "%2A");
			oString.Replace ("+", "%2B");
			oString.Replace (",", "%2C");
			oString.Replace (".", "%2E");
			oString.Replace ("/", "%2F");
			oString.Replace (":", "%3A");
			oString.Replace (";", "%3B");
			oString.Replace ("<", "%3C");
			oString.Replace (">", "%3E");
			oString.Replace ("@", "%40");
			oString.Replace ("[", "%5B");
			oString.Replace ("\\", "%5C");
			oString.Replace ("]", "%5D");
			oString.Replace ("^", "%5E");
			oString.Replace ("_", "%5F");
			oString.Replace ("`", "%60");
			oString.Replace ("{", "%7B");
			oString.Replace ("|", "%7C");
			oString.Replace ("}", "%7D");
			oString.Replace ("~", "%7E");
			oString.Replace ("¡", "%A1");
			oString.Replace ("¢", "%A2");
			oString.Replace ("£", "%A3");
			oString.Replace ("¤", "%A4");
			oString.Replace ("¥", "%A5");
			oString.Replace ("¦", "%A6");
			oString.Replace ("§", "%A7");
			oString.Replace ("¨", "%A8");
			oString.Replace ("©", "%A9");
			oString.Replace ("ª", "%AA");
			oString.Replace ("«", "%AB");
			oString.Replace ("¬", "%AC");
			oString.Replace ("®", "%AE");
			oString.Replace ("¯", "%AF");
			oString.Replace ("°", "%B0");
			oString.Replace ("±", "%B1");
			oString.Replace ("²", "%B2");
			oString.Replace ("³", "%B3");
			oString.Replace ("´", "%B4");
			oString.Replace ("µ", "%B5");
			oString.Replace ("¶", "%B6");
			oString.Replace ("·", "%B7");
			oString.Replace ("¸", "%B8");
			oString.Replace ("¹", "%B9");
			oString.Replace ("º", "%BA");
			oString.Replace ("»", "%BB");
			oString.Replace ("¼", "%BC");
			oString.Replace ("½", "%BD");
			oString.Replace ("¾", "%BE");
			oString.Replace ("¿", "%BF");
			oString.Replace ("À", "%C0");
			oString.Replace ("Á", "%C1");
			oString.Replace ("Â", "%C2");
			oString.Replace ("Ã", "%C3");
			oString.Replace ("Ä", "%C4");
			oString.Replace ("Å", "%C5");
			oString.Replace ("Æ", "%C6");
			oString.Replace ("Ç", "%C7");
			oString.Replace ("È", "%C8");
			oString.Replace ("É", "%C9");
			oString.Replace ("Ê", "%CA");
			oString.Replace ("Ë", "%CB");
			oString.Replace ("Ì", "%CC");
			oString.Replace ("Í", "%CD");
			oString.Replace ("Î", "%CE");
			oString.Replace ("Ï", "%CF");
			oString.Replace ("Ð", "%D0");
			oString.Replace ("Ñ", "%D1");
			oString.Replace ("Ò", "%D2");
			oString.Replace ("Ó", "%D3");
			oString.Replace ("Ô", "%D4");
			oString.Replace ("Õ", "%D5");
			oString.Replace ("Ö", "%D6");
			oString.Replace ("×", "%D7");
			oString.Replace ("Ø", "%D8");
			oString.Replace ("Ù", "%D9");
			oString.Replace ("Ú", "%DA");
			oString.Replace ("Û", "%DB");
			oString.Replace ("Ü", "%DC");
			oString.Replace ("Ý", "%DD");
			oString.Replace ("Þ", "%DE");
			oString.Replace ("ß", "%DF");
			oString.Replace ("à", "%E0");
			oString.Replace ("á", "%E1");
			oString.Replace ("â", "%E2");
			oString.Replace ("ã", "%E3");
			oString.Replace ("ä", "%E4");
			oString.Replace ("å", "%E5");
			oString.Replace ("æ", "%E6");
			oString.Replace ("ç", "%E7");
			oString.Replace ("è", "%E8");
			oString.Replace ("é", "%E9");
			oString.Replace ("ê", "%EA");
			oString.Replace ("ë", "%EB");
			oString.Replace ("ì", "%EC");
			oString.Replace ("í", "%ED");
			oString.Replace ("î", "%EE");
			oString.Replace ("ï", "%EF");
			oString.Replace ("ð", "%F0");
			oString.Replace ("ñ", "%F1");
			oString.Replace ("ò", "%F2");
			oString.Replace ("ó", "%F3");
			oString.Replace ("ô", "%F4");
			oString.Replace ("õ", "%F5");
			oString.Replace ("ö", "%F6");
			oString.Replace ("÷", "%F7");
			oString.Replace ("ø", "%F8");
			oString.Replace ("ù", "%F9");
			oString.Replace ("ú", "%FA");
			oString.Replace ("û", "%FB");
			oString.Replace ("ü", "%FC");
			oString.Replace ("ý", "%FD");
			oString.Replace ("þ", "%FE");
			oString.Replace ("ÿ", "%FF");
			cReturn = oString.ToString ();
			return cReturn;
		}}
		
		/// <summary>
		/// Each field is filled from the first "&amp;Label=" pair that matches it, and fields with
		/// no pair keep their value. When lDisable is true, matched fields are locked: a logical
		/// field is checked and its children are updated, and any other field is disabled.
		/// </summary>
		public void FillOptionToFlagWindow (Vo.ProjectLibrary.DynamicFlagWindow oDynFlagWin, string cStaticOptions, bool lDisable){unchecked {
			var aGUI = default (Vulcan.__Array);
			var i = 0u;
			var nLen = 0u;
			var oFC = default (Domain.DynGui.FieldCache);
			var oGUI = default (Vo.ProjectLibrary.GUIElement);
			var nPos = default (int);
			var cSearch = "";
			var cSearchWithSeparator = "";
		
			if (((Vo.ProjectLibrary.DynamicFlagWindow)oDynFlagWin).GUIElementCollection == null)
			{
				return;
			}
		
			aGUI = ((Vo.ProjectLibrary.DynamicFlagWindow)oDynFlagWin).GUIElementCollection.GetGUIElementsFlatNoFixedText (true);
			nLen = (uint)VulcanRTFuncs.Functions.ALen (aGUI);
			for (i = 1u; i <= nLen; i = i + 1u)
			{
				oGUI = (Vo.ProjectLibrary.GUIElement)Vulcan.__Usual.ToObject(aGUI.__GetElement (checked ((int)Math.Round (unchecked ((double)i - 1)))));
				oFC = oGUI.FieldCache;
				// The trailing "=" keeps label "from" from matching "&fromDate=".
				cSearch = "&" + ((Domain.DynGui.DynDataCache)oFC).Label + "=";
				// Only the first occurrence is used, so a later duplicate pair is ignored.
				nPos = cStaticOptions.IndexOf (cSearch);
				if (nPos >= 0)
				{
					if (lDisable == true)
					{
						if (VulcanRTFuncs.Functions.IsInstanceOfUsual (Vulcan.__Usual.op_Implicit (oGUI), "GUIELEMENTLOGICAL"))
						{
							var oGUILogical = ((Vo.ProjectLibrary.GUIElementLogical)oGUI);
							((Vulcan.VO.CheckBox)((Vo.ProjectLibrary.GUIElement)oGUILogical).Control).Checked = ((Vulcan.__Usual)true);
							oGUILogical.EnableDisableChildren (new Vulcan.__Usual[0]);
							oGUILogical.DisableSkipChildren ();
						}
						else
						{
							oGUI.Disable (new Vulcan.__Usual[0]);
						}
					}
			
					// The text after "=" runs to the end of the options string.
					cSearchWithSeparator = cStaticOptions.Substring (nPos + cSearch.Length);
					var eol = cSearchWithSeparator.IndexOf ('&');
					if (eol > 0)
					{
						cSearchWithSeparator = (cSearchWithSeparator.Split(new[] { '&', '\u0001' }))[0];
					}
					else if (eol == 0)
					{
						oGUI.Clear (new Vulcan.__Usual[0]);
						continue;
					}
			
					if (oFC.Type == Infrastructure.FieldDataType._ftLogical)
					{
						// "TRUE", as written by ExtractOptionsFromFlagWindow, matches
						// bool.TrueString case-insensitively; any other text gives false.
						oGUI.Value = ((Vulcan.__Usual) ((string.Compare(cSearchWithSeparator.ToLower(), bool.TrueString, true) == 0)));
					}
					else if (oFC.Type == Infrastructure.FieldDataType._ftDate)
					{
						oGUI.Value = ((Vulcan.__Usual)VulcanRTFuncs.Functions.SToD (cSearchWithSeparator));
					}
					else if (oFC.Type == Infrastructure.FieldDataType._ftNumber)
					{
						oGUI.Value = VulcanRTFuncs.Functions.Val (cSearchWithSeparator);
					}
					else if (oFC.Type == Infrastructure.FieldDataType._ftAssociatedData && (cSearchWithSeparator.StartsWith("{") && cSearchWithSeparator.EndsWith("}")))
					{
						oGUI.Value = Vulcan.__Usual.op_Implicit (Infrastructure.Utils.StringToStringArray (cSearchWithSeparator));
					}
					else
					{
						oGUI.Value = ((Vulcan.__Usual)cSearchWithSeparator);
					}
				}
			}
		}}
		
		/// <summary>
		/// Does the same job as FillOptionToFlagWindow, but it tokenises the whole string once and
		/// then matches each delimiter token against every field's "&amp;Label=".
		/// </summary>
		public void FillExcelOptionsInFlagWindow (Vo.ProjectLibrary.DynamicFlagWindow oDynFlagWin, string cStaticOptions, bool lDisable){unchecked {
			var aGUI = default (Vulcan.__Array);
			var i = 0u;
			var nLen = 0u;
			var oFC = default (Domain.DynGui.FieldCache);
			var oGUI = default (Vo.ProjectLibrary.GUIElement);
			var cSearchWithSeparator = "";
			var cSearch = "";
			var nPos = 0;
			var cValue = "";
			if (((Vo.ProjectLibrary.DynamicFlagWindow)oDynFlagWin).GUIElementCollection == null)
			{
				return;
			}
		
			aGUI = ((Vo.ProjectLibrary.DynamicFlagWindow)oDynFlagWin).GUIElementCollection.GetGUIElementsFlatNoFixedText (true);
			nLen = (uint)VulcanRTFuncs.Functions.ALen (aGUI);
			// The capture group keeps the delimiters in the result, so "&a=1&b=2" splits into "",
			// "&a=", "1", "&b=", "2". Labels containing anything other than letters do not split
			// and stay inside the neighbouring value.
			string[] substrings = System.Text.RegularExpressions.Regex.Split(cStaticOptions, @"(&[a-zA-Z]+=)");
		
			for (nPos = 0; nPos < substrings.Length; nPos++)
			{
				cSearch = substrings[nPos];
				// This skips the empty leading piece and any empty value pieces.
				if (VulcanRTFuncs.Functions.Empty ((Vulcan.__Usual)cSearch))
				{
					continue;
				}
		
				for (i = 1u; i <= nLen; i = i + 1u)
				{
					oGUI = (Vo.ProjectLibrary.GUIElement)Vulcan.__Usual.ToObject(aGUI.__GetElement (checked ((int)Math.Round (unchecked ((double)i - 1)))));
					oFC = oGUI.FieldCache;
					cSearchWithSeparator = "&" + ((Domain.DynGui.DynDataCache)oFC).Label + "=";
		
					// A token must equal the field's "&Label=" exactly, so value pieces never
					// match.
					if (!cSearch.Equals(cSearchWithSeparator))
					{
						continue;
					}
					
					if (lDisable == true)
					{
						if (VulcanRTFuncs.Functions.IsInstanceOfUsual (Vulcan.__Usual.op_Implicit (oGUI), "GUIELEMENTLOGICAL"))
						{
							var oGUILogical = ((Vo.ProjectLibrary.GUIElementLogical)oGUI);
							((Vulcan.VO.CheckBox)((Vo.ProjectLibrary.GUIElement)oGUILogical).Control).Checked = ((Vulcan.__Usual)true);
							oGUILogical.EnableDisableChildren (new Vulcan.__Usual[0]);
							oGUILogical.DisableSkipChildren ();
						}
						else
						{
							oGUI.Disable (new Vulcan.__Usual[0]);
						}
					}
					// nPos is moved onto the value piece that follows the delimiter, and the outer
					// loop's increment then steps past it to the next delimiter.
					nPos = nPos + 1;
					cValue = substrings[nPos];
					
					if (oFC.Type == Infrastructure.FieldDataType._ftLogical)
					{
						oGUI.Value = ((Vulcan.__Usual) ((string.Compare(cValue.ToLower(), bool.TrueString, true) == 0)));
					}
					else if (oFC.Type == Infrastructure.FieldDataType._ftDate)
					{
						oGUI.Value = ((Vulcan.__Usual)VulcanRTFuncs.Functions.SToD (cValue));
					}
					else if (oFC.Type == Infrastructure.FieldDataType._ftNumber)
					{
						oGUI.Value = VulcanRTFuncs.Functions.Val (cValue);
					}
					else if (oFC.Type == Infrastructure.FieldDataType._ftAssociatedData && (cValue.StartsWith("{") && cValue.EndsWith("}")))
					{
						oGUI.Value = Vulcan.__Usual.op_Implicit (Infrastructure.Utils.StringToStringArray (cValue));
					}
					else
					{
						oGUI.Value = ((Vulcan.__Usual)cValue);
					}
		
				}
			}
		}}
	}
}
