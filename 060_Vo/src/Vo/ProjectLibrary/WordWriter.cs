using System;
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;	using Vo.Library;
using static VulcanRTFuncs.Functions;
using s = System;
using WordWrapper = Vo.Library.WordWrapper;


namespace Vo.ProjectLibrary
{
    using System;
    using System.Runtime.InteropServices;
    using global::Torvoza.Galtenix.Classes;
    using Integration.Word;
    using Languages;
    using Library;
    using VulcanRTFuncs;
    

    public class WordWriter : WordListWriter
    {




    /// <summary>
    /// Writes a two-level array of form elements: each outer entry is one row, each inner entry one
    /// field in that row. In table mode, fields in a row are tab-separated and each group's rows
    /// are converted to a Word table before the next group heading starts.
    /// </summary>
    public virtual void WriteGUIElements(Vulcan.__Array aGUIElements, string cCaption, global::Torvoza.Galtenix.Classes.Project oProject)
    {
        
        uint i;
        uint j;
        uint p;
        uint t;
        GUIElement oElement;
        GUIElementMultiLine oMultiLineControl;
        GUIElementRadio oRadio;
        string cValue = "";
        string cLastGroupNo = "";
        global::Domain.DynGui.GroupCache oCache;
        bool lSomethingWritten = false;
        // Without a word wrapper nothing can be written, so the user is told and the method
        // returns before any output.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oWW)))
        {
            new ErrorBox(new __Usual[] {__Usual._NIL, ((__Usual)"Unable to write to word - empty writer")}).Show(new __Usual[0]);
            return;
        }
        oWW.AppendProgress(global::Languages.Language.GetLang("LANG_FILLING_TEXT"));
        AppendHeader(cCaption, -3);
        try 
        {
            // A COM failure while filling the generated info aborts the whole export. The header
            // appended just before it stays in the document.
            FillGeneratedInfo(oProject.User.FirstName + " " + oProject.User.LastName, oProject.Constructor + " - " + oProject.Name);
        }
        catch (System.Runtime.InteropServices.COMException e)
        {
            
            global::Library.Functions.ErrorMsgBox("", global::Languages.Language.GetLang("LANG_ERROR_DURING_OFFICE_EXPORT"), ((Vulcan.VO.Window)Vulcan.__Usual.ToObject(__Usual._NIL)));
            return;
        }
        // Reset so that the first element carrying a group number always starts a new group
        // heading.
        cLastGroupNo = "";
        i = VulcanRTFuncs.Functions.ALen(aGUIElements);
        for (j = 1; j <= i; j += 1)
        {
            t = VulcanRTFuncs.Functions.ALen((__Array)aGUIElements.__GetElement((int)j - 1));
            for (p = 1; p <= t; p += 1)
            {
                oElement = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement((int)((j) - (1)), (int)((p) - (1))));
                if ((!(VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oElement.GroupNo))))
                {
                    if ((cLastGroupNo != oElement.GroupNo))
                    {
                        cLastGroupNo = oElement.GroupNo;
                        // Converts the rows written so far to a table before the new heading.
                        // lSomethingWritten stops an empty range from being converted when the
                        // first group starts.
                        if (lDrawAsTable && lSomethingWritten)
                        {
                            ((WordWrapper)oWW).RangeToTable("\t", 0x10, false);
                        }
                        oCache = oElement.FieldCache.GroupElement.Group;
                        if (oCache.IsFramed)
                        {
                            AppendHeader(oCache.Label, -4);
                        }
                        else
                        {
                            ((WordWrapper)oWW).AppendHeader("", -1);
                        }
                    }
                }
                else
                {
                    continue;
                }
            }
            // Second pass writes the values. It runs after the heading pass so that any heading
            // comes before the row's fields.
            for (p = 1; p <= t; p += 1)
            {
                oElement = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement((int)((j) - (1)), (int)((p) - (1))));
                if ((IsInstanceOfUsual(__Usual.op_Implicit(oElement), "GUIELEMENTHEADER")))
                {
                    continue;
                }
                // Logical values are written as localized yes/no text rather than their raw form.
                if (IsLogic(oElement.Value))
                {
                    if ((bool)oElement.Value)
                    {
                        cValue = ((global::Languages.Language.GetLang("LANG_YES")));
                    }
                    else
                    {
                        cValue = ((global::Languages.Language.GetLang("LANG_ANSWER_NO")));
                    }
                }
                else if ((IsInstanceOfUsual(__Usual.op_Implicit(oElement), "GUIELEMENTCOMBOBOX")))
                {
                    cValue = (s.String)(oElement.Control.TextValue);
                }
                else if ((IsInstanceOfUsual(__Usual.op_Implicit(oElement), "GUIELEMENTMULTILINE") && ((GUIElementMultiLine)oElement).RichText))
                {
                    cValue = ((GUIElementMultiLine)oElement).GetPlainText();
                }
                else
                {
                    cValue = VulcanRTFuncs.Functions.AsString(oElement.Value);
                }
                // In table mode every field except the last in the row ends with a tab, giving t-1
                // tabs and so t cells. An empty value becomes "-" so the cell still shows
                // something.
                if ((lDrawAsTable && p < t))
                {
                    if ((VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cValue)))
                    {
                        cValue = "-\t";
                    }
                    else
                    {
                        cValue = cValue + "\t";
                    }
                    
                }
                else
                {
                    // The last field in table mode, and every field otherwise, is followed by a
                    // space instead of a tab.
                    cValue = cValue + " ";
                }
                if ((IsInstanceOf(oElement, "GUIELEMENTRADIO")))
                {
                    oRadio = (GUIElementRadio)oElement;
                    if ((!(VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oRadio.RadioGroupLabel))))
                    {
                        ((WordWrapper)oWW).AppendBoldText(oRadio.RadioGroupLabel + (this.lDrawAsTable ? "\t" : " "));
                    }
                }
                if ((IsInstanceOf(oElement, "GUIELEMENTMULTILINE")))
                {
                    oMultiLineControl = (GUIElementMultiLine)oElement;
                    if ((!(VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oMultiLineControl.LabelAbove))))
                    {
                        ((WordWrapper)oWW).AppendBoldText(oMultiLineControl.LabelAbove + (this.lDrawAsTable ? "\t" : " "));
                    }
                    // Line breaks inside a table cell would split the row when tabs are turned
                    // into cells, so they are flattened to spaces.
                    if (lDrawAsTable)
                    {
                        cValue = VulcanRTFuncs.Functions.StrTran(new __Usual[] {(__Usual)cValue, (__Usual)"\r\n", (__Usual)" "});
                    }
                }
                if ((IsInstanceOf(oElement, "GUIELEMENTFIXEDTEXT")))
                {
                    ((WordWrapper)oWW).AppendBoldText(cValue);
                }
                else
                {
                    ((WordWrapper)oWW).AppendText(cValue);
                }
                lSomethingWritten = true;
            }
            ((WordWrapper)oWW).AddParagraphToRange("");
        }
        // Converts the rows of the last group, which no later group change has converted.
        if ((lDrawAsTable))
        {
            oWW.AppendProgress(global::Languages.Language.GetLang("LANG_CREATING_TABLE"));
            ((WordWrapper)oWW).RangeToTable("\t", 0x10, false);
        }


        return;
    }
    }
    
}
