/*
 * Builds a dialog for choosing the options and editing the parameters of one rule module, then
 * runs that module on a model server and shows the returned findings in a list window.
 * RuleModule.AddItem sorts CheckerItems into parameter, option and scope arrays. Build draws one
 * checkbox per option and one text field per parameter, binds each to its item through a
 * container, and loads their values. The dialog's Execute saves the controls back into the items
 * before calling RuleModule.Execute, which packs the items into a nested LIST array, sends it as
 * XML and turns each kept result row into a CheckResult. The result window picks an icon from each
 * result's severity and fills a property window for the selected object.
 */
using System;
using System.Windows;
using Vo;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using static VulcanRTFuncs.Functions;
using Point = Vulcan.VO.Point;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
namespace Vo.ProjectLibrary
{
    public class IfcRuleCheckParameterDialog : Vulcan.VO.DialogWindow
    {
    	/// <summary>
    	/// VO's Init(oOwner, oProject, oModule, oResultWin) as the rule checker opens a selected
    	/// rule's pane: the module's options and parameters (Build), run into the result window.
    	/// </summary>
    	public IfcRuleCheckParameterDialog(params Vulcan.__Usual[] args) : base(args.Length < 3 ? args : new Usual[] { args[0] })
    	{
    	    // With fewer than three arguments every argument goes to the base class, no project or
    	    // module is set and Build never runs, so the dialog has no controls.
    	    if (args.Length < 3)
    	    {
    	        return;
    	    }
    	    oProject = (global::Torvoza.Galtenix.Classes.Project)Usual.ToObject(args[1]);
    	    oModule = (RuleModule)Usual.ToObject(args[2]);
    	    // The result window argument is optional; without a fourth argument oResultWin stays
    	    // null.
    	    oResultWin = args.Length > 3 ? (IfcRuleResultWindow)Usual.ToObject(args[3]) : null;
    	    Build(oModule);
    	}
        protected global::Torvoza.Galtenix.Classes.Project oProject;
        protected RuleModule oModule;
        protected IfcRuleResultWindow oResultWin;
        /// <summary>
        /// One container per option, then one per parameter, in drawing order; Build sends LOAD to
        /// all of them and Execute sends SAVE.
        /// </summary>
        protected global::Vulcan.__Array aContainers;

        /// <summary>
        /// These three severity checkboxes supply the three filter flags that Execute passes to
        /// RuleModule.Execute.
        /// </summary>
        protected GUIElementLogical oShowInfo;
        protected GUIElementLogical oShowError;
        protected GUIElementLogical oShowDataError;
        /// <summary>
        /// Uses two drawer passes: options and parameters are placed near the top of the canvas,
        /// then the severity checkboxes at y 20, with the Start button below them at y 10.
        /// </summary>
        public virtual void Build(RuleModule oModule)
        {
            DynamicGUIDrawer oDrawer;
            GUIElementText oElementTextString;
            GUIElementLogical oElementLogical;
            GUIElementDBItemContainer oElementContainer = default;
            CheckerItem oItem = default;
            uint i;
            string cName = "";
            PushButton oButton;
            GUIElementFixedText oFixedText;

            Size = new Dimension(100, 100);
            oDrawer = new DynamicGUIDrawer();
            aContainers = new Array();

            // ALen counts from 1 while __GetElement is zero-based, hence the i - 1.
            for (i = 1; i <= ALen(oModule.aOptions); i++)
            {
                oItem = (CheckerItem)Usual.ToObject(oModule.aOptions.__GetElement((int)i - 1));
                oElementContainer = new GUIElementDBItemContainer();

                // The heading is drawn only before the first option, so a module without options
                // gets no heading.
                if (i == 1)
                {
                    oFixedText = new GUIElementFixedText(Language.GetLang("LANG_CHOOSE_IFC_RULE_TO_RUN"), Usual._NIL, Usual._NIL, true);
                    
                    oDrawer.Add(
                        __Usual.op_Implicit(oFixedText));

                }
                oElementLogical = new GUIElementLogical();

                // An item whose Settings is "Check" takes its label from Default; any other item
                // uses Settings itself as the label.
                if(oItem.Settings == "Check")
                {
                    cName = oItem.Default;
                }
                else
                {
                    cName = oItem.Settings;
                }
                oDrawer.Add(cName, __Usual.op_Implicit(oElementLogical));
                // Pairs the checkbox's VALUE with the item's OPTION, which RuleModule.Execute
                // reads to decide whether that option's Default is sent.
                oElementContainer.bind(
                        __Usual.op_Implicit(oElementLogical),
                        new __Symbol("VALUE"),
                        new __Symbol("OPTION"));
                // The item is only attached here; the single LOAD at the end of Build fills every
                // control once all of them are drawn.
                oElementContainer.ItemNoLoad = oItem;
                AAdd(aContainers, __Usual.op_Implicit(oElementContainer));
            }
            for (i = 1; i <= ALen(oModule.aparameters); i++)
            {
                oItem = (CheckerItem)Usual.ToObject(oModule.aparameters.__GetElement((int)i - 1));
                oElementContainer = new GUIElementDBItemContainer();
                if (i == 1)
                {
                    oFixedText = new GUIElementFixedText(Language.GetLang("LANG_SET_IFC_RULE_PARAMETERS"), Usual._NIL, Usual._NIL, true);

                    oDrawer.Add(
                        __Usual.op_Implicit(oFixedText));
                     

                }
                oElementTextString = new GUIElementText();
                oDrawer.Add(
                    oItem.Settings,
                    __Usual.op_Implicit(oElementTextString));

                // Pairs the text field's TEXTVALUE with the item's DEFAULT, so an edited parameter
                // ends up in the Default value that RuleModule.Execute sends.
                oElementContainer.bind(
                        __Usual.op_Implicit(oElementTextString),
                        new __Symbol("TEXTVALUE"),
                        new __Symbol("DEFAULT"));

                oElementContainer.ItemNoLoad = oItem;
                AAdd(aContainers, __Usual.op_Implicit(oElementContainer));
            }

            // The first group is anchored 10 units below the canvas height.
            oDrawer.Draw(this,
                new Point(10, IVarGet(Usual.ToObject(CanvasArea), "Height") - 10)
                );
            // A fresh drawer keeps the severity checkboxes out of the first group, so they are
            // placed at their own position.
            oDrawer = new DynamicGUIDrawer();
            
            oShowError = new GUIElementLogical(false, "", Language.GetLang("LANG_IFC_RULE_SHOW_ERRORS"));
            // Only errors are shown by default; the data error and info boxes get no default here.
            oShowError.DefaultVal = true;
            oShowError.OwnerAlignment = 4224u;
            oShowDataError = new GUIElementLogical(false, "", Language.GetLang("LANG_IFC_RULE_SHOW_DATA_ERRORS"));
            oShowDataError.OwnerAlignment = 4224u;
            oShowInfo = new GUIElementLogical(false, "", Language.GetLang("LANG_IFC_RULE_SHOW_INFO"));
            oShowInfo.OwnerAlignment = 4224u;
            oDrawer.Add(
                new Array( 
                    __Usual.op_Implicit(oShowError),
                    __Usual.op_Implicit(oShowDataError),
                    __Usual.op_Implicit(oShowInfo)));

            oDrawer.Draw(this,
                new Point(10,20));

            oButton = new PushButton(this, -1, new Point(10, 10), new Dimension(80, 20));
            // The EXECUTE name on the hyperlabel ties this button to the Execute method below.
            oButton.HyperLabel = new HyperLabel(new __Symbol("EXECUTE"), Language.GetLang("LANG_START"));
            oButton.OwnerAlignment = 20608u;
            oButton.Show();
            // Sent last so every bound control exists before it receives its item's value.
            ASend(aContainers, "LOAD");
        }
        /// <summary>
        /// The cursor is changed for the length of the server call and set back afterwards.
        /// </summary>
        public virtual void Execute(params Vulcan.__Usual[] a)
        {
            Pointer = new Pointer(5);
            if (!Empty(__Usual.op_Implicit(oModule)))
            {
                // Saving first copies the user's edits into the CheckerItems, because
                // RuleModule.Execute reads the items and not the controls.
                ASend(aContainers, "SAVE");
                // A failed or empty query returns null, which replaces the current list items.
                oResultWin.Items= oModule.Execute(oShowError.Value,oShowDataError.Value,oShowInfo.Value);
            }
            Pointer = new Pointer(6);
        }
    }
    public class IfcRuleResultWindow : DBRecordListWindow2
    {
        public IfcRuleResultWindow(params Vulcan.__Usual[] args) : base(args) { }

        protected IfcPropertiesListFloatWindow oPropertyWin;
        /// <summary>
        /// Maps severity text to an image index: "Error" gives 3, "Data error" 2, "Info" 1, and any
        /// other text 99.
        /// </summary>
        public override int GetImageIndex(DBRecord oItem)
        {
            int nIndex;
            CheckResult oResult = (CheckResult)oItem;

            if (oResult.cSeverity == "Error")
            {
                nIndex = 3;
            }
            else if (oResult.cSeverity == "Data error")
            {
                nIndex = 2;
            }
            else if (oResult.cSeverity == "Info")
            {
                nIndex = 1;
            }
            else
            {
                nIndex = 99;
            }
            return nIndex;
        }
        /// <summary>
        /// The first argument, or NIL if none was passed, goes to the base handler; the method
        /// itself always returns NIL.
        /// </summary>
        public override Usual ListViewSelectionChanged(params Usual[] a)
        {
            Usual RetVal = Usual._NIL;
            Usual oE = Usual._NIL;
            if (a != null && a.Length > 0)
            {
                oE = a[0];
            }
            base.ListViewSelectionChanged(oE);
            
            CheckResult oResult = (CheckResult)(object)GetSelectedDBRecord();
            if (!Empty(__Usual.op_Implicit(oResult)))
            {
        
                // The Object column holds text, so Val turns, for example, "123" into element id
                // 123.
                Usual oElement =__Usual.op_Implicit(new IfcRoot((int)Val((string)oResult.oObject), "", oProject ));
                IVarPut(Usual.ToObject(oElement), "Guid", oResult.cObjectGUID);
                oPropertyWin.FillByIfcObject((IfcRoot)Usual.ToObject(oElement));
            }
            
            return RetVal;
        }
    }
    public class RuleModule
    {
        public string name = "";
        public Array items = new Array();
        public Array aparameters = new Array();
        public Array aOptions = new Array();
        public Array aScope = new Array();
        public RulePackage Package;
        public global::Torvoza.Galtenix.Classes.Project oProject;

        /// <summary>
        /// Every item goes into items; items whose V is "Parameters", "Options" or "Scope" are also
        /// added to the matching array, and items with any other V stay only in items.
        /// </summary>
        public virtual void AddItem(CheckerItem oItem)
        {
            AAdd(items, __Usual.op_Implicit(oItem));

            if (oItem.V == "Parameters")
            {
                AAdd(aparameters, __Usual.op_Implicit(oItem));
            }
            else if (oItem.V == "Options")
            {
                AAdd(aOptions, __Usual.op_Implicit(oItem));
            }
            else if (oItem.V == "Scope")
            {
                AAdd(aScope, __Usual.op_Implicit(oItem));
            }
        }
        /// <summary>
        /// Builds {schema id, model id, 7, LIST{LIST{LIST{package name, "RUN_" + name, LIST
        /// parameters, LIST options, LIST scope}}}}, sends it to DoModelCheckerFunctions and
        /// returns the kept rows, or null.
        /// </summary>
        public virtual Array Execute(bool lShowError, bool lShowDataError, bool lSHowInfo)
        {
            Array RetVal = default;
            soltaDex.edmiCOM.RemoteQuery oQuery;
            soltaDex.edmiCOM.QueryResult oResult;
            Array aFunctions;
            Array aFunction;
            Array aParams;
            Array aTypes;
            string strXML = "";
            uint r;
            uint i;
            CheckerItem oItem;
            Library.EDMIConnection oEDM = oProject.EDM;
            aFunctions = new Array(
                oEDM.Query.SchemaInstanceId,
                oEDM.Query.ModelInstanceId,
                7
            );
            aFunction = new Array(
                Package.name,
                "RUN_" + name
            );
            aParams = new Array();
            // Parameters go as Info/Default pairs, so two parameters give four entries.
            for (i = 1; i <= ALen(aparameters); i++)
            {
                oItem = (CheckerItem)Usual.ToObject(aparameters.__GetElement((int)i - 1));
                AAdd(aParams, oItem.Info);
                AAdd(aParams, oItem.Default);
            }
            AAdd(aFunction, new Array("LIST", aParams));
            aParams = new Array();
            // Only options whose Option flag is set are sent, and only their Default value.
            for (i = 1; i <= ALen(aOptions); i++)
            {
                oItem = (CheckerItem)Usual.ToObject(aOptions.__GetElement((int)i - 1));
                if (oItem.Option)
                {
                    AAdd(aParams, oItem.Default);
                }
            }
            AAdd(aFunction, new Array("LIST", aParams));
            aParams = new Array();
            // Each scope item adds a triple of Settings, Option and an empty string.
            for (i = 1; i <= ALen(aScope); i++)
            {
                oItem = (CheckerItem)Usual.ToObject(aScope.__GetElement((int)i - 1));
                AAdd(aParams, oItem.Settings);
                AAdd(aParams, oItem.Option);
                AAdd(aParams, "");
            }
            AAdd(aFunction, new Array("LIST",aParams)); 

            aTypes = new Array(
                new Array("LIST", aFunction)
            );
            AAdd(aFunctions, new Array("LIST", aTypes));

            strXML = oEDM.BuildXMLParamsSimple(aFunctions, false);
            oQuery = new soltaDex.edmiCOM.RemoteQuery();
            oQuery.UseRemoteQuerySettings(oEDM.Query);
            oQuery.Repository = "ModelServer";
            oQuery.Model = "Setup";
            oQuery.LogOptions = 32768;
            // Server diagnostics are written to a new temporary log file.
            oQuery.DiagnosticFileName = global::Library.Functions.TempFile("log");
            oQuery.SetQueryArgumentString(1L,strXML,soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiSTRING );
            oResult = (soltaDex.edmiCOM.QueryResult) oQuery.ExecuteQuery( "Setup", "DoModelCheckerFunctions");
            // On a server error an error box shows the error text and diagnostics, and null is
            // returned.
            if(!(oQuery.GetLastError == 0))
            {
                ((ErrorBox)new ErrorBox(Usual._NIL, 
                    Language.GetLang("LANG_ERROR_OCCURRED_AT_MODELSERVER") + "\r\n" +
                    "\r\n" +
                    Language.GetLang("LANG_DETAILS") + ":" + "\r\n" +
                    AsString(oQuery.GetLastErrorText) +
                    oQuery.Diagnostics)).Show();
                RetVal = null;
	        }
            else if((r = (uint)(oResult.NumberOfRows)) == 0)
            {
                // An empty result also returns null rather than an empty array.
                RetVal = null;
            }
            else
            {
                RetVal = new Array();
                oEDM.DebugQueryResult(oResult);
                // r is at least 1 here, so r - 1 cannot wrap below zero; rows are read from 0 to r
                // - 1.
                for (i = 0; i <= r-1; i++)
                {
                    // A row is dropped only when its severity matches one of these three texts and
                    // that flag is off; rows with any other severity are always kept.
                    if(oResult.CellTextByName(i,"Severity") == "Info" && !lSHowInfo)
                    {
                        continue;
                    }
                    if(oResult.CellTextByName(i, "Severity") == "Dataerror" && !lShowDataError)
                    {
                        continue;
                    }
                    if(oResult.CellTextByName(i, "Severity") == "Error" && !lShowError)
                    {
                        continue;
                    }
                    CheckResult oRes = new CheckResult(0, oProject);
                    oRes.cCheckDate = oResult.CellTextByName(i, "CheckDate");
                    oRes.cCheckGUID = oResult.CellTextByName(i, "CheckGUID");
                    oRes.nCheckID = (int)Val(oResult.CellTextByName(i, "CheckID"));
                    oRes.cCheckName = oResult.CellTextByName(i, "CheckName");
                    oRes.cDescription = oResult.CellTextByName(i, "Description");
                    // Fatal is true only for the exact text "True".
                    oRes.lFatal = oResult.CellTextByName(i, "Fatal") == "True";
                    oRes.cObjectGUID = oResult.CellTextByName(i, "ObjectGUID");
                    oRes.oObject = oResult.CellTextByName(i, "Object");
                    oRes.cSeverity = oResult.CellTextByName(i, "Severity");
                    AAdd(RetVal, __Usual.op_Implicit(oRes));
                }
            }
            return RetVal;
        }
    }
    /// <summary>
    /// Its name is sent first in each rule module's call, ahead of "RUN_" plus the module name.
    /// </summary>
    public class RulePackage
    {
        public string name = "";
        public global::Vulcan.__Array modules = new __Array();
       
    }

}
