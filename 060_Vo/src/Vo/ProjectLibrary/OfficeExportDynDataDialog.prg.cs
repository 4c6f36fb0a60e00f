/*
 * Exports the data of this dialog's tab pages to Word or Excel. Export2Excel and Export2Word call
 * _Export2Office with a method symbol, and that method builds an options dialog. The
 * format-specific options from _CreateExportOptionDrawer come first, followed by one checkbox for
 * each tab page that has a method named after the symbol. After the user confirms,
 * _CreateOfficeWriter starts a writer from the dialog values. Each checked tab is then loaded with
 * oItem and asked to export, and the writer is shown at the end. The export reads oTabControl,
 * oFieldDataManager, oProject and oItem, so these must be set before it runs.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Vulcan;

using Languages;
using Library;
namespace Vo.ProjectLibrary
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class OfficeExportDynDataDialog : Vulcan.VO.DialogWindow
    {
    	public OfficeExportDynDataDialog(params Vulcan.__Usual[] args) : base(args) { }
        protected Vo.Library.MyTabControl oTabControl;
        protected Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager;
        protected Torvoza.Galtenix.Classes.Project oProject;
        protected Torvoza.Galtenix.Classes.DBItem oItem;
        
        // Public Methods 
        /// <summary>Create an option drawer to retrieve office-export dialog options.</summary>
        /// <param name="symExportMethod" />
        public virtual DynamicGUIDrawer _CreateExportOptionDrawer(__Symbol symExportMethod)
        {
            
            // For Word, the drawer gets a table checkbox that defaults to checked, followed by a
            // blank entry. For any other symbol the drawer starts empty.
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            if (symExportMethod == new __Symbol("EXPORT2WORD")) 
                {
                GUIElementLogical oElementLogical;
                oElementLogical = new GUIElementLogical();
                oElementLogical.DefaultVal = true;
                oDrawer.Add(Languages.Language.GetLang(@"LANG_WORD_EXPORT_AS_TABLES"), __Usual.op_Implicit(oElementLogical));
                oDrawer.Add("");
                }
            return oDrawer ;
        }

        /// <summary>Create an object to export data into the office writer.</summary>
        /// <param name="symExportMethod" />
        /// <param name="aDialogRes" />
        public virtual Vo.Library.OfficeWriter _CreateOfficeWriter(__Symbol symExportMethod, __Array aDialogRes)
        {
            
            Vo.Library.OfficeWriter oReturn ;
            WordWriter oWriter ;
            Vo.Library.OfficeWriter oOfficeWriter ;
            if (symExportMethod == new __Symbol("EXPORT2WORD")) 
                {
                oWriter = new WordWriter();
                // The first dialog value is the Word table checkbox, because
                // _CreateExportOptionDrawer adds that option before anything else.
                if ((bool)aDialogRes.__GetElement(0)) 
                    {
                    oWriter.DrawAsTable = true;
                    }
                oOfficeWriter = oWriter;
                }
            else 
                {
                // Any symbol other than EXPORT2WORD gets an Excel writer.
                oOfficeWriter = new ExcelWriter();
                }
            // If Start fails, the method returns null, and _Export2Office checks for that with
            // Empty before using the writer.
            if (oOfficeWriter.Start() == false) 
                {
                oReturn = null;
                }
            else 
                {
                oReturn = oOfficeWriter;
                }
            return oReturn ;
        }

        /// <summary>Switch the tabs for using the dialog default implementation so that standard office exporting is used to retrieve the data.</summary>
        /// <param name="symExportMethod" />
        public virtual void _Export2Office(__Symbol symExportMethod)
        {
            
            DynamicGUIDrawer oDrawer ;
            DynamicGUIDialog oDialog ;
            Vo.Library.OfficeWriter oWriter ;
            Vulcan.VO.Window dynwinTemp ;
            TabDialogPage dynTabDlgTemp ;
            GUIElementLogical oElementLogical ;
            Int32 nTemp, nTemp_2, nCountTabsToPrint , nCounter ;
            __Array aValues ;
            __Array aImplementedTabIds = new __Array() ;
            Boolean lExportOk ;
            oDrawer = _CreateExportOptionDrawer(symExportMethod) ;
            nCountTabsToPrint = (Int32)oTabControl.TabCount ;
            // The tab checkboxes are added after the format options, and their values are located
            // later by counting back from the end of the values array.
            oDrawer.Add(__Usual.op_Implicit(new GUIElementFixedText(Languages.Language.GetLang("LANG_CHOOSE_TABS_TO_EXPORT"), __Usual._NIL, __Usual._NIL, true))) ;
            for (nCounter = 1; nCounter <= nCountTabsToPrint; nCounter++)
            {
                dynwinTemp = (Vulcan.VO.Window)__Usual.ToObject(oTabControl.GetTabPage(nCounter)) ;
                // Picture/document pages and function program pages never get a checkbox. Other
                // pages get one only if they have a method with the export symbol's name.
                if (!IsInstanceOfUsual(dynwinTemp, "PICTUREANDDOCUMENTSTABPAGE") && !IsInstanceOfUsual(dynwinTemp, "FUNCTIONPROGRAMTOPWINDOW")) 
                {
                    if (IsMethod(dynwinTemp, (string)symExportMethod)) 
                    {
                        oElementLogical = new GUIElementLogical() ;
                        
                        // Flag pages and item detail pages start out checked; all other pages
                        // start unchecked.
                        if (IsInstanceOf(dynwinTemp, "DYNAMICFLAGWINDOW") || IsInstanceOf(dynwinTemp, "DBITEMDETAILWINDOW")) 
                        {
                            oElementLogical.DefaultVal = true ;
                        }
                        
                        oDrawer.Add(dynwinTemp.Caption, __Usual.op_Implicit(oElementLogical)) ;
                        // The tab number is stored in the same order as the checkboxes, so
                        // checkbox n maps back to tab aImplementedTabIds[n].
                        AAdd(aImplementedTabIds, nCounter) ;
                    }
                }
            }
            oDialog = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_EXPORT_OPTIONS"), __Usual.op_Implicit(oDrawer)) ;
            oDialog.Show(3) ;
            // Any result other than 1 ends the export without creating a writer.
            if (oDialog.Result != 1) 
            {
                return ;
            }
            aValues = oDialog.Values ;
            oWriter = _CreateOfficeWriter(symExportMethod, aValues) ;
            if (Empty(__Usual.op_Implicit(oWriter))) 
            {
                return ;
            }
            try 
            {
                // A COM error while filling in the author and title shows an error box and
                // abandons the export before any tab is written.
                oWriter.FillGeneratedInfo(oProject.User.FirstName + " " + oProject.User.LastName, oProject.Constructor + " - " + oProject.Name) ;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                global::Library.Functions.ErrorMsgBox("", Language.GetLang("LANG_ERROR_DURING_OFFICE_EXPORT"), this) ;
                return ;
            }
            nTemp = (Int32)ALen(aImplementedTabIds) ;
            // nTemp_2 is the number of option values that come before the tab checkboxes. For
            // example, with 5 values and 3 tab checkboxes the offset is 2, so the first tab
            // checkbox is value index 2 (0-based).
            nTemp_2 = (Int32)ALen(aValues) - nTemp ;
            lExportOk = true ;
            for (nCounter = 1; nCounter <= nTemp; nCounter++)
            {
                if (aValues.__GetElement(nCounter + nTemp_2 - 1)) 
                {
                    dynwinTemp = (Vulcan.VO.Window)__Usual.ToObject(oTabControl.GetTabPage(aImplementedTabIds.__GetElement(nCounter - 1))) ;
                    // Dialog pages are loaded through the field data manager, which is first
                    // pointed at oItem. The page's controls are drawn first if they have not been
                    // drawn yet. If the load fails, that tab is skipped.
                    if (IsInstanceOf(dynwinTemp, "TABDIALOGPAGE"))
                    {
                        oFieldDataManager.Item = oItem ;
                        dynTabDlgTemp = (TabDialogPage)dynwinTemp ;
                        
                        if (!dynTabDlgTemp.ControlsDrawn) 
                        {
                            dynTabDlgTemp.DrawControls() ;
                        }
                        
                        if (!dynTabDlgTemp.Load(oFieldDataManager, false)) 
                        {
                            continue ;
                        }
                    }
                    else if (IsMethod(dynwinTemp, "LOADFROMITEM")) 
                    {
                        if (!Send(dynwinTemp, new __Symbol("LOADFROMITEM"), __Usual.op_Implicit(oItem), false)) 
                        {
                            continue ;
                        }
                    }
                    else if (IsMethod(dynwinTemp, "LOAD")) 
                    {
                        if (!Send(dynwinTemp, new __Symbol("LOAD"), __Usual.op_Implicit(oItem), false)) 
                        {
                            continue ;
                        }
                    }
                    // A checked tab that does not implement the interface for the chosen format is
                    // skipped without any message.
                    if (symExportMethod == new __Symbol("EXPORT2EXCEL")) 
                    {
                        if (typeof(Vo.Library.IExport2Excel).IsAssignableFrom(dynwinTemp.GetType())) 
                        {
                            Vo.Library.IExport2Excel dynX2ETemp = (Vo.Library.IExport2Excel)dynwinTemp;
                            // DoExport2Excel is called before the && test, so a tab whose export
                            // returns false does not stop later tabs.
                            lExportOk = dynX2ETemp.DoExport2Excel((ExcelWriter)oWriter, 12) && lExportOk ;
                        }
                    }
                    else if (symExportMethod == new __Symbol("EXPORT2WORD")) 
                    {
                        if (typeof(Vo.Library.IExport2Word).IsAssignableFrom(dynwinTemp.GetType())) 
                        {
                            Vo.Library.IExport2Word dynW2WTemp = (Vo.Library.IExport2Word)dynwinTemp;
                            // Same order as the Excel branch: after a failed tab,
                            // DoExport2Word is still called for later tabs.
                            lExportOk = dynW2WTemp.DoExport2Word((WordWriter)oWriter, -4) && lExportOk ;
                        }
                    }
                }
            }
            // The writer is shown after the loop, whether or not any tab was exported.
            oWriter.Show() ;
        }
        
        /// <summary>Destroys the commandtarget and window.</summary>
        public override __Usual Destroy(params __Usual[] a)
        {
            // The context menu is destroyed through a late-bound DESTROY call and then cleared
            // before the base class runs, so a second Destroy call does not send DESTROY to it
            // again.
            if (ContextMenu != __Usual._NIL) 
            {
                Send(ContextMenu, new __Symbol("DESTROY")) ;
                ContextMenu = __Usual._NIL ;
            }
            
            return base.Destroy() ;
        }

        /// <summary>Open the excel-export dialog.</summary>
        public virtual void Export2Excel()
        {
            _Export2Office(new __Symbol("EXPORT2EXCEL")) ;
        }

        /// <summary>Open the word-export dialog.</summary>
        public virtual void Export2Word()
        {
            _Export2Office(new __Symbol("EXPORT2WORD")) ;
        }
    }
}
