/*
 * Writes a dialog's element grid into a Word document through the base writer oWW, one paragraph
 * per line of elements. When lDrawAsTable is set, each element is followed by a tab, and the
 * collected text is turned into a table at every group change and again at the end. Otherwise
 * elements are joined by spaces. Group frames become headers, and generated info about the user
 * and project is written before any content.
 */
using Vulcan;
using VulcanRTFuncs;
using Language = Torvoza.Galtenix.Language;

public class WordWriter : WordListWriter
{
	#region new implementation

	public override void WriteGUIElements (__Array aGUIElements, string cCaption, Torvoza.Galtenix.Classes.Project oProject)
	{
		if (Functions.Empty (oWW)) {
			new Vulcan.VO.ErrorBox (__Usual._NIL, "Unable to write to word - empty writer").Show ();
			return;
		}

		// Progress text, the caption header and the generated info come first; a COM failure in
		// the generated info shows a localized error and stops the export.
		oWW.AppendProgress (Language.Language.GetLang ("LANG_FILLING_TEXT"));
		AppendHeader (cCaption, -3);
		try	{
			FillGeneratedInfo (oProject.User.FirstName + " " + oProject.User.LastName, oProject.Constructor + " - " + oProject.Name);
		} catch (System.Runtime.InteropServices.COMException) {
			Library.Functions.ErrorMsgBox ("", Language.Language.GetLang ("LANG_ERROR_DURING_OFFICE_EXPORT"), null);
			return;
		}
		//aGUIElements format: {{"Caption1", "Label1", "Value1", frame1, ...}, {other_window_element, ...}, ...}
		//arguments for WordWrapper.RangeToTable: lpSeparator, nStartRow = 1, fMakeBold 
		string cLineContent = "";
		string cGroupNo = "";
		bool lTableCreated = false;
        GUIElement oContent;
        GUIElementMultiLine oBigContent;
        GUIElementRadio oBigContent2;

        // Each line gets two passes: the first only looks for a group change, the second writes
        // the elements.
        for (uint nLine = 1; nLine <= aGUIElements.Length; nLine++)
        {
            for (uint nElement = 1; nElement <= aGUIElements.__GetElement((int)nLine - 1).Length; nElement++)
            {
                oContent = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement((int)nLine - 1, (int)nElement-1));
                if (!Functions.Empty(oContent.GroupNo))
                {
                    //test on new group
                    if (cGroupNo != oContent.GroupNo)
                    {
                        //if new group, test whether previous data have been displayed as a table
                        cGroupNo = oContent.GroupNo;
                        // Before a new group's header, the text gathered so far becomes a table
                        // with tab as separator, but only in table mode and after at least one
                        // element was written.
                        if (lDrawAsTable && lTableCreated)
                        {
                            //add table automatically, create it
                            oWW.RangeToTable("\t",16, false);
                        }
                        Torvoza.Galtenix.Classes.GroupCache group = oContent.FieldCache.GroupElement.Group;
                        // A group framed as "F" gets its label as a header with style -4; any
                        // other group gets an empty-text header with style -1.
                        if (Functions.AllTrim(group.Frame) == "F")
                        {
                            AppendHeader(group.Label, -4);
                        }
                        else
                        {
                            oWW.AppendHeader("", -1);
                        }
                    }
                }
            }

            for (uint nElement = 1; nElement <= aGUIElements.__GetElement((int)nLine - 1).Length; nElement++)
            {
                oContent = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement((int)nLine - 1, (int)nElement-1));

                //for all GUIELEMENTHEADER which have been inputted with window avoid input it second times
                if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oContent), "GUIELEMENTHEADER"))
                {
                    continue;
                }

                //output
                if (Functions.IsLogic(oContent.Value))
                {
                    // Logical values become localized yes/no. This check precedes the combo box
                    // check, so a combo box holding a logical value exports yes/no rather than its
                    // text.
                    if (oContent.Value)
                    {
                        cLineContent = Language.Language.GetLang("LANG_YES");
                    }
                    else
                    {
                        cLineContent = Language.Language.GetLang("LANG_ANSWER_NO");
                    }
                } 
                else if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oContent), "GUIELEMENTCOMBOBOX"))
                {
                    cLineContent = (string)oContent.Control.TextValue;
                } 
                else if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oContent), "GUIELEMENTMULTILINE") && ((GUIElementMultiLine)oContent).RichText)
                {
                    cLineContent = ((GUIElementMultiLine)oContent).GetPlainText();
                }
                else
                {
                    cLineContent = Functions.AsString(oContent.Value);
                }

                //format
                if (lDrawAsTable && nElement < aGUIElements.__GetElement((int)nLine - 1).Length)
                {
                    // In table mode every element except the last on its line ends in a tab, and
                    // an empty value becomes "-" so its cell is not blank. The last element, or
                    // any element outside table mode, ends in a space. Values "A", "", "C" give
                    // "A\t", "-\t", "C ".
                    if (Functions.Empty (cLineContent)) {
                        cLineContent = "-\t";
                    } else {
                        cLineContent = cLineContent + "\t";
                    }
                }
                else
                {
                    cLineContent = cLineContent + " ";
                }
                // Radio group labels and multiline labels are written in bold before the value. In
                // table mode they end in a tab and so take a cell of their own.
                if (Functions.IsInstanceOf(oContent, "GUIELEMENTRADIO"))
                {
                    oBigContent2 = (GUIElementRadio)oContent;
                    if (!Functions.Empty(oBigContent2.RadioGroupLabel)) {
                        if (lDrawAsTable)
                        {
                            oWW.AppendBoldText(oBigContent2.RadioGroupLabel + "\t");
                        }
                        else
                        {
                            oWW.AppendBoldText(oBigContent2.RadioGroupLabel + " ");
                        }
                    }
                }
                if (Functions.IsInstanceOf(oContent, "GUIELEMENTMULTILINE"))
                {
                    oBigContent = (GUIElementMultiLine)oContent;
                    if (!Functions.Empty (oBigContent.LabelAbove))
                    {
                        if (lDrawAsTable)
                        {
                            oWW.AppendBoldText(oBigContent.LabelAbove + "\t");
                        }
                        else
                        {
                            oWW.AppendBoldText(oBigContent.LabelAbove + " ");
                        }
                    }
                    if (lDrawAsTable)
                    {
                        // In table mode, line breaks inside a multiline value are replaced by
                        // spaces, keeping the value on one line of the tab-separated text.
                        cLineContent = Functions.StrTran(cLineContent, "\r\n", " ");
                    }
                }
                //append all contents to the document
                if (Functions.IsInstanceOf(oContent, "GUIELEMENTFIXEDTEXT"))
                {
                    // Fixed text is written bold, everything else plain.
                    oWW.AppendBoldText(cLineContent);
                }
                else
                {
                    oWW.AppendText(cLineContent);
                }
                lTableCreated = true; //if we add at least something to the document, we can create a table at the end of the output (maybe!)
            }
            // Ends the line, so each input line closes its own paragraph.
            oWW.AddParagraphToRange("");
        }

        if (lDrawAsTable)
        {
            // The last group's text is converted in table mode without checking lTableCreated.
            oWW.AppendProgress(Language.Language.GetLang("LANG_CREATING_TABLE"));
            //add table automatically
            oWW.RangeToTable("\t", 16, false);
        }
	}
	#endregion

	public WordWriter()
	{
	}
}
