/*
 * Converts the values of a dynamic flag window's GUI elements to and from a query-style text of
 * "&Label=Value" pairs, and clears those elements. ExtractOptionsFromFlagWindow builds that text
 * from enabled, non-empty elements, and ExtractOptionsFromFlagWindow2 builds a label-to-value
 * dictionary from the same elements. FillOptionToFlagWindow and FillExcelOptionsInFlagWindow parse
 * such text back, convert each value according to the element's field type, and can disable the
 * matched elements. UrlEncode is a static helper for derived classes, and the project passed to
 * the constructor is kept in a protected field for them.
 */
using System.Collections.Generic;
using System.Text;
using Infrastructure.Helpers;
using System;
using System.Text.RegularExpressions;
using Domain.DynGui;
using Torvoza.Galtenix.Classes;
using Vulcan;
using VulcanRTFuncs;
    /// <summary>Die Klasse ReportManeger ist die Basisklasse für alle Schnittstellen die Daten abholen.
    /// </summary>
public abstract class ReportManager {
    /// <summary>
    /// Project taken from the constructor's first argument; it is not read in this class and is
    /// kept for derived classes.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Project oProject;

    /// <summary>
    /// Arguments arrive as an array of usuals named by this attribute, and only the first one, if
    /// present, is converted to a Project; with a null or empty array p0 keeps its default value.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
    public ReportManager(params __Usual[] a) : base() {
        __Usual p0 = default(__Usual);
        if (a!=null && a.Length>=1 ) { p0 = a[0]; }
        // The cast throws InvalidCastException if the first argument holds an object that is not a
        // Project.
        oProject = ((Torvoza.Galtenix.Classes.Project )__Usual.ToObject(p0));
    }
    /// <summary>Metode holt aus der übergebenen Verschlagwortung alle Werte raus und erstellt einen String mit allen Verschlagwortungen.
    /// Der erstellte String kann dazu verwendet werden im Webbrowser die Datentransfers mit aufzurufen
    /// </summary>
    /// <param name="oDynFlagWin">Verschlagwortung, die ausgelesen werden soll.</param>
    public string ExtractOptionsFromFlagWindow(Vo.ProjectLibrary.DynamicFlagWindow oDynFlagWin) {
        // Constant compared with logic values so that only a logic true becomes "TRUE".
        bool lChecked = true;
        string cReturn;
        string cOption = "";
        string ContentToDraw = "";
        // An empty window yields an empty string rather than null.
        if (Functions.Empty(oDynFlagWin) ) cReturn = "";
        else {
            int i;
            // false is passed here, while ResetOptionWindowControls and both Fill methods pass
            // true to the same call.
            var aElements = oDynFlagWin.GUIElementCollection.GetGUIElementsFlatNoFixedText(false);
            var _upperBound1 = Functions.ALen(aElements);
            // The loop counts from 1 to the array length, hence the i-1 when reading each element.
            for (i=1; i<=_upperBound1; i++) {
                var oGuiEle = ((Vo.ProjectLibrary.GUIElement )__Usual.ToObject(aElements.__GetElement(i-1)));
                var oFieldCache = oGuiEle.FieldCache;
                // Empty or disabled elements are left out entirely, so a missing label in the
                // result means the element was empty or disabled.
                if (Functions.Empty(oGuiEle.Value)==false && oGuiEle.Enabled) {
                    ContentToDraw = "";
                    // A logic field gives "TRUE" only when its value is a logic true; otherwise
                    // the chain falls through and ends at AsString. Dates become DToS text, the
                    // form SToD reads back in the Fill methods, and string-array button selections
                    // are joined by StringHelper.
                    if (oFieldCache.Type==Infrastructure.FieldDataType.Logic && Functions.IsLogic(oGuiEle.Value) && (bool)oGuiEle.Value == lChecked) ContentToDraw = "TRUE";
                    else if (oFieldCache.Type==Infrastructure.FieldDataType.Date) ContentToDraw = Functions.AllTrim(Functions.DToS((__VODate)oGuiEle.Value));
                    else if (oFieldCache.Type==Infrastructure.FieldDataType.ButtonSelect && Functions.Empty(oGuiEle.Value)==false && ((__Usual)Functions.__InternalSend(oGuiEle.Value, "GetType")) == (__Usual.op_Implicit(typeof(string[])))) ContentToDraw = StringHelper.StringArrayToString((string[])__Usual.ToObject(oGuiEle.Value));
                        else ContentToDraw = Functions.AsString(oGuiEle.Value);
                    // Each pair is prefixed with "&", so elements labelled A and B with values 1
                    // and x give "&A=1&B=x", the exact form FillOptionToFlagWindow searches for.
                    // Values are not URL-encoded here.
                    cOption = cOption+"&"+oFieldCache.Label;
                    cOption = cOption+"="+ContentToDraw;
                }
            }
            cReturn = cOption;
        }
        return cReturn;
    }

    /// <summary>Gibt ein Dictionary zurück, welches alle verschlagwortete Informationen enthält. 
	///Schlüssel ist Bezeichnung einer Verschlagwortung und Wert ist der eingegebene Wert.
    /// </summary>
    /// <param name="oDynFlagWin">Verschlagwortung, die ausgelesen werden soll.</param>
    public Dictionary<string, string> ExtractOptionsFromFlagWindow2(Vo.ProjectLibrary.DynamicFlagWindow oDynFlagWin) {
        bool lChecked = true;
        // dReturnDic is only declared here; dOption is the instance that is filled and returned,
        // also when the window is empty.
        Dictionary<string, string> dReturnDic, dOption = new Dictionary<string, string>();
        string ContentToDraw = "";
        if (Functions.Empty(oDynFlagWin) ) dReturnDic = dOption;
        else {
            int i;
            var aElements = oDynFlagWin.GUIElementCollection.GetGUIElementsFlatNoFixedText(false);
            var _upperBound1 = Functions.ALen(aElements);
            for (i=1; i<=_upperBound1; i++) {
                var oGuiEle = ((Vo.ProjectLibrary.GUIElement )__Usual.ToObject(aElements.__GetElement(i-1)));
                var oFieldCache = oGuiEle.FieldCache;
                if (Functions.Empty(oGuiEle.Value)==false && oGuiEle.Enabled) {
                    ContentToDraw = "";
                    // Same value conversion as in ExtractOptionsFromFlagWindow; keep both in step
                    // when changing one.
                    if (oFieldCache.Type==Infrastructure.FieldDataType.Logic && Functions.IsLogic(oGuiEle.Value) && (bool)oGuiEle.Value == lChecked) ContentToDraw = "TRUE";
                    else if (oFieldCache.Type==Infrastructure.FieldDataType.Date) ContentToDraw = Functions.AllTrim(Functions.DToS((__VODate)oGuiEle.Value));
                    else if (oFieldCache.Type==Infrastructure.FieldDataType.ButtonSelect && Functions.Empty(oGuiEle.Value)==false && ((__Usual)Functions.__InternalSend(oGuiEle.Value, "GetType")) == (__Usual.op_Implicit(typeof(string[])))) ContentToDraw = StringHelper.StringArrayToString((string[])__Usual.ToObject(oGuiEle.Value));
                        else ContentToDraw = Functions.AsString(oGuiEle.Value);
                    // Add throws ArgumentException if two collected elements share a label,
                    // whereas the string variant simply repeats the pair.
                    dOption.Add(oFieldCache.Label, ContentToDraw);
                }
            }
            dReturnDic = dOption;
        }
        return dReturnDic;
    }

    /// <summary>Resetet die Verschlagworungen</summary>
    /// <param name="oDynFlagWin">Die Verschlagwortungen die resettet werden sollen.</param>
    public void ResetOptionWindowControls(Vo.ProjectLibrary.DynamicFlagWindow oDynFlagWin) {
        int i;
        // A window without an element collection is left untouched.
        if (oDynFlagWin.GUIElementCollection==null) { }
        else {
            var aElements = oDynFlagWin.GUIElementCollection.GetGUIElementsFlatNoFixedText(true);
            var _upperBound1 = (int)Functions.ALen(aElements);
            // Clear is called on every element returned, whether it is empty, filled or disabled.
            for (i=1; i<=_upperBound1; i++) ((Vo.ProjectLibrary.GUIElement )__Usual.ToObject(aElements.__GetElement(i-1))).Clear();
        }
    }

    /// <summary>Metode um einen String zu encoden</summary>
    /// <param name="cString">String, welcher encoded werden soll.</param>
    protected static string UrlEncode(string cString) {
        // Percent signs are escaped first; doing it later would re-escape the "%" of every escape
        // added below, e.g. "!" would end up as "%2521" instead of "%21".
        cString = cString.Replace("%", "%25");
        // Only the platform's newline sequence is mapped; on Windows "\r\n" becomes "%0A", while a
        // lone "\n" or "\r" stays unchanged.
        cString = cString.Replace(Environment.NewLine, "%0A");
        string cReturn;
        // Each Replace below swaps one character for a fixed percent escape; characters not
        // listed, such as letters, digits and spaces, pass through unchanged.
        StringBuilder builder = new StringBuilder(cString);
        builder.Replace("!", "%21");
        builder.Replace("\"", "%22");
        builder.Replace("#", "%23");
        builder.Replace("$", "%24");
        builder.Replace("'", "%27");
        builder.Replace("(", "%28");
        builder.Replace(")", "%29");
        builder.Replace("*", "%2A");
        builder.Replace("+", "%2B");
        builder.Replace(",", "%2C");
        builder.Replace(".", "%2E");
        builder.Replace("/", "%2F");
        builder.Replace(":", "%3A");
        builder.Replace(";", "%3B");
        builder.Replace("<", "%3C");
        builder.Replace(">", "%3E");
        builder.Replace("@", "%40");
        builder.Replace("[", "%5B");
        builder.Replace(@"\", "%5C");
        builder.Replace("]", "%5D");
        builder.Replace("^", "%5E");
        builder.Replace("_", "%5F");
        builder.Replace("`", "%60");
        builder.Replace("{", "%7B");
        builder.Replace("|", "%7C");
        builder.Replace("}", "%7D");
        builder.Replace("~", "%7E");
        builder.Replace("¡", "%A1");
        builder.Replace("¢", "%A2");
        builder.Replace("£", "%A3");
        builder.Replace("¤", "%A4");
        builder.Replace("¥", "%A5");
        builder.Replace("¦", "%A6");
        builder.Replace("§", "%A7");
        builder.Replace("¨", "%A8");
        builder.Replace("©", "%A9");
        builder.Replace("ª", "%AA");
        builder.Replace("«", "%AB");
        builder.Replace("¬", "%AC");
        builder.Replace("®", "%AE");
        builder.Replace("¯", "%AF");
        builder.Replace("°", "%B0");
        builder.Replace("±", "%B1");
        builder.Replace("²", "%B2");
        builder.Replace("³", "%B3");
        builder.Replace("´", "%B4");
        builder.Replace("µ", "%B5");
        builder.Replace("¶", "%B6");
        builder.Replace("·", "%B7");
        builder.Replace("¸", "%B8");
        builder.Replace("¹", "%B9");
        builder.Replace("º", "%BA");
        builder.Replace("»", "%BB");
        builder.Replace("¼", "%BC");
        builder.Replace("½", "%BD");
        builder.Replace("¾", "%BE");
        builder.Replace("¿", "%BF");
        builder.Replace("À", "%C0");
        builder.Replace("Á", "%C1");
        builder.Replace("Â", "%C2");
        builder.Replace("Ã", "%C3");
        builder.Replace("Ä", "%C4");
        builder.Replace("Å", "%C5");
        builder.Replace("Æ", "%C6");
        builder.Replace("Ç", "%C7");
        builder.Replace("È", "%C8");
        builder.Replace("É", "%C9");
        builder.Replace("Ê", "%CA");
        builder.Replace("Ë", "%CB");
        builder.Replace("Ì", "%CC");
        builder.Replace("Í", "%CD");
        builder.Replace("Î", "%CE");
        builder.Replace("Ï", "%CF");
        builder.Replace("Ð", "%D0");
        builder.Replace("Ñ", "%D1");
        builder.Replace("Ò", "%D2");
        builder.Replace("Ó", "%D3");
        builder.Replace("Ô", "%D4");
        builder.Replace("Õ", "%D5");
        builder.Replace("Ö", "%D6");
        builder.Replace("×", "%D7");
        builder.Replace("Ø", "%D8");
        builder.Replace("Ù", "%D9");
        builder.Replace("Ú", "%DA");
        builder.Replace("Û", "%DB");
        builder.Replace("Ü", "%DC");
        builder.Replace("Ý", "%DD");
        builder.Replace("Þ", "%DE");
        builder.Replace("ß", "%DF");
        builder.Replace("à", "%E0");
        builder.Replace("á", "%E1");
        builder.Replace("â", "%E2");
        builder.Replace("ã", "%E3");
        builder.Replace("ä", "%E4");
        builder.Replace("å", "%E5");
        builder.Replace("æ", "%E6");
        builder.Replace("ç", "%E7");
        builder.Replace("è", "%E8");
        builder.Replace("é", "%E9");
        builder.Replace("ê", "%EA");
        builder.Replace("ë", "%EB");
        builder.Replace("ì", "%EC");
        builder.Replace("í", "%ED");
        builder.Replace("î", "%EE");
        builder.Replace("ï", "%EF");
        builder.Replace("ð", "%F0");
        builder.Replace("ñ", "%F1");
        builder.Replace("ò", "%F2");
        builder.Replace("ó", "%F3");
        builder.Replace("ô", "%F4");
        builder.Replace("õ", "%F5");
        builder.Replace("ö", "%F6");
        builder.Replace("÷", "%F7");
        builder.Replace("ø", "%F8");
        builder.Replace("ù", "%F9");
        builder.Replace("ú", "%FA");
        builder.Replace("û", "%FB");
        builder.Replace("ü", "%FC");
        builder.Replace("ý", "%FD");
        builder.Replace("þ", "%FE");
        builder.Replace("ÿ", "%FF");
        cReturn = builder.ToString();

        return cReturn;
    }
    /// <summary>Metode die an Hand einer übergebenen Information die notwendigen Verschlagwortungen vornimmt.
    /// </summary>
    /// <param name="oDynFlagWin">Verschlagwortungen.</param>
    /// <param name="cStaticOptions">Informationen mit welchen Verschlagwortunge vorgenommen werden sollen.</param>
    /// <param name="lDisable">Gibt an ob verschlawortete Elemente deaktiviert werden sollen.</param>
    public void FillOptionToFlagWindow(Vo.ProjectLibrary.DynamicFlagWindow oDynFlagWin, string cStaticOptions, bool lDisable) {
        __Array aElements;
        uint l, i;
        FieldCache oFieldCache;
        Vo.ProjectLibrary.GUIElement oEle;
        int nFoundPos;
        string cFieldLabel = "", cFieldValue = "";
        // Nothing happens when the window has no element collection.
        if (oDynFlagWin.GUIElementCollection==null) { }
        else {
            aElements = oDynFlagWin.GUIElementCollection.GetGUIElementsFlatNoFixedText(true);
            l = Functions.ALen(aElements);
            for (i=1u; i<=l; i++) {
                oEle = ((Vo.ProjectLibrary.GUIElement )__Usual.ToObject(aElements.__GetElement(((int)i)-1)));
                oFieldCache = oEle.FieldCache;
                // The label is searched with a leading "&" and a trailing "=", so cStaticOptions
                // must start each pair with "&" as ExtractOptionsFromFlagWindow produces; a first
                // pair written without "&" is not found.
                cFieldLabel = "&"+oFieldCache.Label+"=";
                nFoundPos = cStaticOptions.IndexOf(cFieldLabel);
                // Elements whose label does not appear keep their current value.
                if (nFoundPos >= 0) {
                    // Disabling happens before the value is read, so an element whose value turns
                    // out empty is still disabled, or ticked if logical, before it is cleared.
                    if (lDisable) {
                        // Logical elements are not disabled themselves: their checkbox is ticked
                        // and their children are handled by the two calls below; every other
                        // matched element is disabled.
                        if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oEle), "GUIELEMENTLOGICAL")) {
                            var tmpGuiLogical = ((Vo.ProjectLibrary.GUIElementLogical )oEle);
                            ((Vulcan.VO.CheckBox )((Vo.ProjectLibrary.GUIElement )tmpGuiLogical).@Control).Checked = true;
                            tmpGuiLogical.EnableDisableChildren();
                            tmpGuiLogical.DisableSkipChildren();
                        }
                        else oEle.Disable();
                    }

                    // For "&A=1&B=x" and label A this takes "1&B=x", and the "&" at index 1 cuts
                    // it to "1"; for B the rest is "x" with no "&", so the whole remainder is
                    // used.
                    cFieldValue = cStaticOptions.Substring(nFoundPos+cFieldLabel.Length);
                    if ((nFoundPos = cFieldValue.IndexOf('&')) > 0) cFieldValue = cFieldValue.Split(new char[]{'&', '\u0001'})[0];
                    else if (nFoundPos==0) {
                        // An "&" directly after "=" means an empty value, so the element is
                        // cleared and no type conversion runs.
                        oEle.Clear();
                        continue;
                    }
                    // Logic fields become true only for the text "true" in any letter case, such
                    // as "TRUE" from the extract methods, and false for anything else. Numeric
                    // text goes through Val and dates through SToD. A button selection is split
                    // back into an array only when wrapped in braces; otherwise the raw text is
                    // stored.
                    if (oFieldCache.Type==Infrastructure.FieldDataType.Logic) oEle.Value = (string.Compare((string)cFieldValue.ToLower(), bool.TrueString, true)==0);
                    else if (oFieldCache.Type==Infrastructure.FieldDataType.Date) oEle.Value = Functions.SToD(cFieldValue);
                    else if (oFieldCache.Type==Infrastructure.FieldDataType.Numeric) oEle.Value = Functions.Val(cFieldValue);
                    else if (oFieldCache.Type==Infrastructure.FieldDataType.ButtonSelect && cFieldValue.StartsWith("{") && cFieldValue.EndsWith("}")) oEle.Value = Vulcan.__Usual.op_Implicit(StringHelper.StringToStringArray(cFieldValue));
                    else oEle.Value = cFieldValue;
                }
            }
        }
    }

    /// <summary>Metode die an Hand einer übergebenen Information die notwendigen Verschlagwortungen vornimmt.
    /// Diese Metoden arbeitet ausschließlich mit Optionen die von Web-Excel kommen.
    /// </summary>
    /// <param name="oDynFlagWin">Verschlagwortungen.</param>
    /// <param name="cStaticOptions">Informationen mit welchen Verschlagwortunge vorgenommen werden sollen.</param>
    /// <param name="lDisable">Gibt an ob verschlawortete Elemente deaktiviert werden sollen.</param>
    public void FillExcelOptionsInFlagWindow(Vo.ProjectLibrary.DynamicFlagWindow oDynFlagWin, string cStaticOptions, bool lDisable) {
        __Array aElements;
        uint l, i;
        FieldCache oFieldCache;
        Vo.ProjectLibrary.GUIElement oEle;
        string cFieldLabel = "", cOption = "", cFieldValue = "";
        if (oDynFlagWin.GUIElementCollection==null) { }
        else {
            aElements = oDynFlagWin.GUIElementCollection.GetGUIElementsFlatNoFixedText(true);
            l = Functions.ALen(aElements);
            // The capturing group makes Split keep each "&Label=" token as its own entry, so
            // "&Name=abc&Date=20200101" gives "", "&Name=", "abc", "&Date=", "20200101". Only
            // labels made of ASCII letters are split out; any other label stays inside the
            // neighbouring entry.
            string[] cOptions = new Regex(@"(&[a-zA-Z]+=)").Split(cStaticOptions);
            for (int j = 1; j <= cOptions.Length; j++) {
                cOption = cOptions[j - 1];
                // Skips the empty entry Split produces before a leading label, and any empty entry
                // that was not consumed as a value.
                if (Functions.Empty(cOption)) continue;
                for (i = 1u; i <= l; i++) {
                    oEle = (Vo.ProjectLibrary.GUIElement)__Usual.ToObject(aElements.__GetElement(((int)i) - 1));
                    oFieldCache = oEle.FieldCache;
                    cFieldLabel = "&" + oFieldCache.Label + "=";
                    // Entries that are values or unknown labels match no element and fall through.
                    if (cOption.Equals(cFieldLabel)==false) continue;
                    // Disabling follows the same rules as in FillOptionToFlagWindow.
                    if (lDisable) {
                        if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oEle), "GUIELEMENTLOGICAL")) {
                            var tmpGuiLogical = ((Vo.ProjectLibrary.GUIElementLogical)oEle);
                            ((Vulcan.VO.CheckBox) ((Vo.ProjectLibrary.GUIElement) tmpGuiLogical).@Control).Checked =
                                true;
                            tmpGuiLogical.EnableDisableChildren();
                            tmpGuiLogical.DisableSkipChildren();
                        }
                        else {
                            oEle.Disable();
                        }
                    }
                    // Advancing j consumes the entry after the label as its value, so the outer
                    // loop's own increment resumes at the next label.
                    j = j + 1;
                    cFieldValue = cOptions[j - 1];
                    // Same type conversion as in FillOptionToFlagWindow, but an empty value is
                    // converted here instead of clearing the element.
                    if (oFieldCache.Type == Infrastructure.FieldDataType.Logic)
                        oEle.Value = (string.Compare(cFieldValue.ToLower(), bool.TrueString, true) == 0);
                    else if (oFieldCache.Type == Infrastructure.FieldDataType.Date)
                        oEle.Value = Functions.SToD(cFieldValue);
                    else if (oFieldCache.Type == Infrastructure.FieldDataType.Numeric)
                        oEle.Value = Functions.Val(cFieldValue);
                    else if (oFieldCache.Type == Infrastructure.FieldDataType.ButtonSelect &&
                             cFieldValue.StartsWith("{") && cFieldValue.EndsWith("}"))
                        oEle.Value = Vulcan.__Usual.op_Implicit(StringHelper.StringToStringArray(cFieldValue));
                    else oEle.Value = cFieldValue;
                }
            }
        }
    }
}
