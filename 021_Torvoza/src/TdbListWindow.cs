/*
 * Backs the list pane of the TDB view, which shows systems and components and runs the commands
 * for the selected rows. Commands read the selection with GetSelectedDBRecord(s), open choose or
 * confirm dialogs, change the records through their own methods or SQL on oProject.Connection,
 * then refresh rows with UpdateItem. Changes are pushed to the owning oTdbViewWindow through
 * Notify, ListSelectionChanged and the level-item calls. The list contents live in the base
 * class's aItems, and Add, Remove and UpdateItem keep that array and the list view in step.
 * BuildListWindowFieldDataManager uses aItems and the ListFilledFromSearch flag to load, by SQL,
 * the values shown in the dynamic field columns.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Languages;

/// <summary>
/// Uses aItems, oListView, oProject and oTdbViewWindow from its base class. aItems is the array of
/// DBRecords in the list, which several methods scan with 1-based AScan results or 0-based
/// __GetElement indexes.
/// </summary>
public class TdbListWindow : AbstractTdbListWindow
{
    /// <summary>
    /// VO's Init(oTdbViewWindow, oProject): the TDB manager's list columns for systems and components (several
    /// can be selected, ListSelectionChangedMultiple), the choose manager for the standard-component commands.
    /// </summary>
    public TdbListWindow(params Vulcan.__Usual[] args) : base(args)
    {
        // The choose manager gets this window and the project, and is used by
        // CreateStandardComponentData and DropStandardComponentData.
        oChooseManager = new TdbComponentChooseManager(this, Vulcan.__Usual.op_Implicit(oProject));
        Vo.ProjectLibrary.DBRecordListWindowProperties oProperties = new Vo.ProjectLibrary.DBRecordListWindowProperties();
        // The saved-columns key is the runtime class name, so each window class that derives from
        // this one saves its own column layout.
        oProperties.cUniqueSavedListColumnsKey = VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.ClassName(this));
        // Allows several selected rows, so GetSelectedDBRecords can return more than one record
        // and the commands below loop over it.
        oProperties.lMultipleSelect = true;
        SetProperties(oProperties);
        // Clears first so that only the TdbManager's record columns are added. BuildListView runs
        // last, after the properties and columns are set.
        ClearColumns();
        AddColumns(((TdbManager)oProject.TdbManager).DbRecordColumns(new Vulcan.__Array(new Vulcan.__Usual[0])));
        BuildListView();
    }

    /// <summary>
    /// Handles choosing and clearing standard components for the selected components.
    /// </summary>
    protected TdbComponentChooseManager oChooseManager;
    /// <summary>
    /// Set only through SetIfcStatus.
    /// </summary>
    private bool lShowIfcViewer, lShowIfcData;
    /// <summary>
    /// Set only through the Classification property.
    /// </summary>
    private TdbSystemClassification oClassification;
    protected Vulcan.VO.Font ptrFontBold;
    /// <summary>
    /// Chooses how BuildListWindowFieldDataManager finds the rows to load: true uses the listed
    /// records' own IDs, false uses the listed systems' IDs.
    /// </summary>
    protected bool lListFilledFromSearch;

    /// <summary>
    /// The IFC data view and viewer state TdbViewWindow hands on whenever it switches either.
    /// </summary>
    public virtual void SetIfcStatus(bool lShowIfcData, bool lShowIfcViewer)
    {
        // Only stores the two flags. No other work is done here.
        this.lShowIfcData = lShowIfcData;
        this.lShowIfcViewer = lShowIfcViewer;
    }

    /// <summary>
    /// Opens the component chooser for the selected component and returns the components the user
    /// picked, or an empty array if nothing is selected or the dialog is cancelled. Callers test
    /// that empty array with Empty. lMultipleSelect switches on check boxes, so the To commands can
    /// return several components while the From command gets at most one.
    /// </summary>
    public virtual Vulcan.__Array _CopyComponentSpesification(bool lMultipleSelect, string cCaption)
    {
        Vulcan.__Array aRet;
        DBRecord oAvailable = GetSelectedDBRecord();

        if (!(oAvailable is TdbComponent)) // Should never be triggered by menu items
        {
            // Returns an empty array, not NIL, so callers can use ALen and Empty on the result
            // without a type check.
            return new Vulcan.__Array(new Vulcan.__Usual[0]);
        }

        TdbComponent oComponent = (TdbComponent)oAvailable;

        Vulcan.__Array aComponents = new Vulcan.__Array(new Vulcan.__Usual[0]);
        // Preselects every component currently in the list except the source itself. Systems in
        // the list are skipped by the type test.
        uint dwCount = VulcanRTFuncs.Functions.ALen(aItems);
        for (int i = 0; i < (int)dwCount; i++)
        {
            object oItem = Vulcan.__Usual.ToObject(aItems.__GetElement(i));
            // The reference comparison keeps out only the selected object itself. Another object
            // for the same database row would still be preselected.
            if (oItem is TdbComponent && !ReferenceEquals(oItem, oComponent))
            {
                VulcanRTFuncs.Functions.AAdd(aComponents, aItems.__GetElement(i));
            }
        }

        TdbChooseComponentDialog oChooseDialog = new TdbChooseComponentDialog(new Vulcan.__Usual((object)this), new Vulcan.__Usual((object)oProject));
        oChooseDialog.DefaultItems = aComponents;
        oChooseDialog.UseCheckBoxes = lMultipleSelect;
        oChooseDialog.Caption = cCaption;
        oChooseDialog.Show(3);
        // A Result of 1 is the OK button, as in CopyMultiple. Any other result gives an empty
        // array.
        if (oChooseDialog.Result == (Vulcan.__Usual)1)
        {
            aRet = oChooseDialog.SelectedItems;
        }
        else
        {
            aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
        }

        return aRet;
    }

    /// <summary>
    /// Filters aItems down to the editable records whose class is symType. Records of that class
    /// that are locked are listed by the symAccessForId property and shown in a read-only box if
    /// lWarnIfCantEditAll is set. The editable ones are returned either way, so callers carry on
    /// with a partial set.
    /// </summary>
    public virtual Vulcan.__Array _GetEditableItems(Vulcan.__Array aItems, Vulcan.__Symbol symType, Vulcan.__Symbol symAccessForId, bool lWarnIfCantEditAll)
    {
        Vulcan.__Array aEditables;
        uint dwCnt;
        DBRecord oItem;
        string cNotEditableIds = "";

        dwCnt = VulcanRTFuncs.Functions.ALen(aItems);
        // An empty input returns at once, before any box can be shown.
        if (dwCnt == 0)
        {
            return new Vulcan.__Array(new Vulcan.__Usual[0]);
        }

        aEditables = new Vulcan.__Array(new Vulcan.__Usual[0]);
        for (int dwNo = 0; dwNo < (int)dwCnt; dwNo++)
        {
            // The class test uses the symbol's name, so records of another type are dropped
            // without a word and never count as not editable.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems.__GetElement(dwNo), (string)symType))
            {
                oItem = (DBRecord)Vulcan.__Usual.ToObject(aItems.__GetElement(dwNo));

                if (oItem.Editable)
                {
                    VulcanRTFuncs.Functions.AAdd(aEditables, new Vulcan.__Usual((object)oItem));
                }
                else
                {
                    // IVarGet reads the property named by symAccessForId. For example, with NUMBER
                    // and two locked components numbered K1 and K2, the text becomes
                    // "K1\r\nK2\r\n", one line per record.
                    cNotEditableIds += (string)(VulcanRTFuncs.Functions.IVarGet(oItem, (string)symAccessForId) + (Vulcan.__Usual)"\r\n");
                }
            }
        }

        // The box is shown only when the caller asked for a warning and at least one matching
        // record was locked.
        if (lWarnIfCantEditAll && cNotEditableIds.Length != 0)
        {
            Vo.Library.MLBoxOK oBox = new Vo.Library.MLBoxOK(new Vulcan.__Usual((object)this), (Vulcan.__Usual)Language.GetLang("LANG_UNABLE_TO_EDIT_THE_FOLLOWING"), (Vulcan.__Usual)cNotEditableIds);
            oBox.MLControl.ReadOnly = true;
            oBox.OKControl.SetFocus(); // Force copying of text otherwise it will be empty.
            oBox.Show(3);
        }
        return aEditables;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CopyComponentToSystem(params Vulcan.__Usual[] a)
    {
        // Copies every selected component into each system picked in the system chooser. Each copy
        // is saved in its own transaction, and the copy is added to the list when the target
        // system is itself listed.
        Vulcan.__Array oCurrent = GetSelectedDBRecords();
        uint dwCnt = VulcanRTFuncs.Functions.ALen(oCurrent);

        if (dwCnt == 0)
        {
            return;
        }

        // Checks the whole selection before any dialog. One system in the selection stops the
        // command with a message, and nothing is copied.
        for (int dwNo = 0; dwNo < (int)dwCnt; dwNo++)
        {
            if (!(Vulcan.__Usual.ToObject(oCurrent.__GetElement(dwNo)) is TdbComponent))
            {
                Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CAN_ONLY_COPY_COMPONENTS_TO_SYSTEM"), this);
                return;
            }
        }

        TdbChooseSystemDialog oChooseDialog = new TdbChooseSystemDialog(new Vulcan.__Usual((object)this), new Vulcan.__Usual((object)oProject));
        oChooseDialog.Show(3);
        Vulcan.__Array aSystems;
        // Any result other than OK ends the command before the wait cursor is set.
        if (oChooseDialog.Result == (Vulcan.__Usual)1)
        {
            aSystems = oChooseDialog.SelectedItems;
        }
        else
        {
            return;
        }

        Library.Functions.ShowWaitCursor();

        uint dwSystems = VulcanRTFuncs.Functions.ALen(aSystems);
        for (int dwNo = 0; dwNo < (int)dwSystems; dwNo++)
        {
            TdbSystem oSystem = (TdbSystem)Vulcan.__Usual.ToObject(aSystems.__GetElement(dwNo));
            bool lShowInView = false;
            // AScan gives the 1-based position of the system in aItems, or 0. A nonzero result
            // means the system is shown in this list, so its new components should appear here
            // too.
            if (VulcanRTFuncs.Functions.AScan((Vulcan.__Usual)aItems, new Vulcan.__Usual((object)oSystem)) != 0)
            {
                lShowInView = true;
            }

            for (int i = 0; i < (int)dwCnt; i++)
            {
                TdbComponent oComponent = (TdbComponent)Vulcan.__Usual.ToObject(oCurrent.__GetElement(i));

                // A copy into the component's own system is refused with a message for that pair
                // only. The loop then goes on with the next component, so other pairs are still
                // copied.
                if (oComponent.SystemID == oSystem.ID)
                {
                    Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CAN_ONLY_COPY_TO_ANOTHER_SYSTEM_USING_THIS_FUNCTION") + " " + Language.GetLang("LANG_MAKE_COPY") + "\r\n" + oComponent.Number + " --> " + oSystem.Number, this);
                    continue;
                }

                bool lSaved = false;
                TdbComponent oNewComponent = null;
                try
                {
                    // Every component/system pair has its own transaction. The finally block
                    // commits only when Save returned true and rolls back in every other case,
                    // including when Copy, AddComponent or Save throws.
                    oProject.Connection.BeginTransaction();

                    oNewComponent = (TdbComponent)oComponent.Copy();
                    // RunNo is set from the source explicitly after Copy.
                    oNewComponent.RunNo = oComponent.RunNo;
                    oSystem.AddComponent(oNewComponent);

                    lSaved = oNewComponent.Save(false);

                    if (!lSaved)
                    {
                        Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ERROR") + ": " + Language.GetLang("LANG_COPY_COMPONENT_TO_ANOTHER_SYSTEM") + "\r\n" + oComponent.Number + " --> " + oSystem.Number, this);
                        // Takes the unsaved copy out of the target system's component list, so the
                        // in-memory system does not keep a component the rollback removed from the
                        // database.
                        oSystem.DeleteComponent(oNewComponent);
                    }
                }
                finally
                {
                    if (lSaved)
                    {
                        oProject.Connection.Commit();
                    }
                    else
                    {
                        oProject.Connection.Rollback();
                    }
                }

                // Add puts the new component in NUMBER order in the list. Copies into systems that
                // are not listed are only saved.
                if (lShowInView && lSaved)
                {
                    Add(oNewComponent);
                }
            }
        }

        Library.Functions.ShowNormalCursor();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void CopyMultiple(params Vulcan.__Usual[] a)
    {
        Vo.Library._DialogWindow oD;
        int dwCount;

        // A one-field dialog that asks for the copy count, with "1" as the default value.
        oD = new Vo.Library._DialogWindow(
            new Vulcan.__Usual((object)this),
            (Vulcan.__Usual)1,
            (Vulcan.__Usual)Language.GetLang("LANG_COPY_MULTIPLE"),
            (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)Language.GetLang("LANG_COUNT") }),
            (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"S" }),
            (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"1" }));
        oD.Show(3);

        if (oD.Result == (Vulcan.__Usual)1) // Ok pressed
        {
            // Val parses the typed text and the result is cut to an int. The count and the current
            // selection are then passed to the base class's _Copy.
            dwCount = (int)VulcanRTFuncs.Functions.Val((string)oD.Values.__GetElement(0));

            _Copy(GetSelectedDBRecords(), dwCount);
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override unsafe Vulcan.__Usual ListViewItemDrag(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oEvent = default(Vulcan.__Usual);
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }

        Vulcan.__Usual uRet;

        // When the view window flags a fake drag, the base drag handling and StartDrag are both
        // skipped and NIL is returned.
        if (oTdbViewWindow.FakeDragEvent)
        {
            uRet = Vulcan.__Usual._NIL;
        }
        else
        {
            uRet = base.ListViewItemDrag(oEvent);

            // StartDrag receives this window and the selected records and returns a window, or
            // NIL, which ToObject turns into null.
            Vulcan.VO.Window oWin = (Vulcan.VO.Window)Vulcan.__Usual.ToObject(oTdbViewWindow.StartDrag(new Vulcan.__Usual((object)this), (Vulcan.__Usual)GetSelectedDBRecords()));

            if (oWin != null)
            {
                VulcanVOWin32APILibrary.Functions.ShowCursor(true);
                // SetCapture sends all later mouse input to the returned window, so it keeps
                // receiving mouse events while the pointer is outside it during the drag.
                // ShowCursor(true) raises the cursor display count so the pointer is visible.
                VulcanVOWin32APILibrary.Functions.SetCapture(oWin.Handle());
            }
        }
        return uRet;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CopyComponentSpesificationFrom(params Vulcan.__Usual[] a)
    {
        // Copies the specification of one component chosen in the single-select chooser onto the
        // selected component, after a Yes/No confirmation.
        DBRecord oAvailable = GetSelectedDBRecord();

        if (!(oAvailable is TdbComponent)) // Should never be triggered by menu items
        {
            return;
        }

        TdbComponent oComponent = (TdbComponent)oAvailable;

        Vulcan.__Array aRet = _CopyComponentSpesification(false, Language.GetLang("LANG_COPY_COMPONENT_SPESIFICATION_FROM"));
        if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aRet))
        {
            return;
        }

        // The chooser runs without check boxes, so more than one result is treated as an error: it
        // is only written to the debug output and nothing is copied.
        if (VulcanRTFuncs.Functions.ALen(aRet) != 1)
        {
            Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Wrong number of componens selected! Aborting");
            return;
        }

        TdbComponent oSelectedComponent = (TdbComponent)Vulcan.__Usual.ToObject(aRet.__GetElement(0));

        // The merged message names the source component first and the selected target second.
        if (Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), Library.Functions.StringMergeArray(Language.GetLang("LANG_CONFIRM_COPY_SPESIFICATION_1"), new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oSelectedComponent.Number, (Vulcan.__Usual)oComponent.Number })), this))
        {
            if (!oComponent.CopySpesificationFrom(oSelectedComponent.ID))
            {
                Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR unable to copy component spesification");
                return;
            }
        }

        // Runs after the confirmation block, so the row is refreshed whether the user chose Yes or
        // No. Only a failed copy returns before it.
        UpdateItem(oComponent);

        oTdbViewWindow.Notify((Vulcan.__Usual)new Vulcan.__Symbol("SPESIFICATIONDATACHANGED"));
    }

    public override void Add(DBRecord oDBRecord)
    {
        string cNumber = "";

        // The NUMBER property of the new record is its sort key. The loop stops at the first
        // listed record whose NUMBER is greater. For example, with listed numbers A, C and D and a
        // new B, the loop stops at dwNo 2 and the record goes after position 1, behind A. When no
        // listed number is greater, or the list is empty, dwNo ends at dwCount + 1, and the record
        // goes after the last one, or at position 0.
        cNumber = (string)VulcanRTFuncs.Functions.IVarGet(oDBRecord, "NUMBER");

        uint dwCount = VulcanRTFuncs.Functions.ALen(aItems);
        uint dwNo;
        for (dwNo = 1; dwNo <= dwCount; dwNo++)
        {
            // The values are compared as strings, so "10" sorts before "9".
            if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aItems.__GetElement((int)dwNo - 1)), "NUMBER") > (Vulcan.__Usual)cNumber)
            {
                break;
            }
        }
        AddAfter(oDBRecord, dwNo - 1);

        // Scrolls the list so the new row can be seen.
        EnsureVisible(oDBRecord, false);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void AddComponent(params Vulcan.__Usual[] a)
    {
        // Finds the target system from the selection: a selected system directly, or a selected
        // component's own system. Any other selection or no selection does nothing. The view
        // window does the actual adding.
        DBRecord oSelected = GetSelectedDBRecord();

        TdbSystem oSystem;

        if (oSelected is TdbSystem)
        {
            oSystem = (TdbSystem)oSelected;
        }
        else if (oSelected is TdbComponent)
        {
            TdbComponent oComponent = (TdbComponent)oSelected;

            oSystem = (TdbSystem)oComponent.System;
        }
        else
        {
            return;
        }

        oTdbViewWindow._AddComponent(oSystem);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void GoTo(params Vulcan.__Usual[] a)
    {
        // Moves the view window's level selection to the selected system, or to the system of the
        // selected component. Nothing happens without one of those or without a view window.
        DBRecord oSelected = GetSelectedDBRecord();

        TdbSystem oSystem = null;

        if (oSelected is TdbSystem)
        {
            oSystem = (TdbSystem)oSelected;
        }
        else if (oSelected is TdbComponent)
        {
            TdbComponent oComponent = (TdbComponent)oSelected;

            oSystem = (TdbSystem)oComponent.System;
        }

        if (oSystem != null && oTdbViewWindow != null)
        {
            oTdbViewWindow.SelectLevelItem(oSystem);
        }
    }

    /// <summary>
    /// Builds new field data managers for the unique-component, standard-component, component and
    /// system values in the dynamic field columns, and attaches them to the records that use them.
    /// It then fills each one from one SQL query for its group of records. It does nothing unless
    /// the user view filter is on. Passing a component restricts the work to that one component and
    /// its standard component and skips the system query.
    /// </summary>
    public override void BuildListWindowFieldDataManager(DBRecord oItem)
    {
        // Build one query for every group of object types (components, standard components, systems)

        string cQrySelectComponent = "";
        string cQrySelectSystem = "";
        string cQrySelectStandardComponent = "";
        string cQryFieldFilter = "";
        string cQryWhereComponent = "";
        string cQryWhereStandardComponent = "";
        string cQryWhereSystem = "";

        Domain.DynGui.FieldCache oItemFilter;
        bool lShowComponentOnly = false;

        if (!lUserViewFilterOn)
        {
            return;
        }

        ListWindowFieldDataManager oUniqueComponentManager = new ListWindowUniqueComponentFieldDataManager(new Vulcan.__Usual((object)oProject));
        ListWindowFieldDataManager oStandardComponentManager = new ListWindowStandardComponentFieldDataManager(new Vulcan.__Usual((object)oProject));
        // The component manager is built from the unique and standard managers, so components can
        // draw on both sources. Only those two and the system manager are filled by the queries
        // below.
        ListWindowFieldDataManager oComponentManager = new ListWindowComponentFieldDataManager(new Vulcan.__Usual((object)oProject), new Vulcan.__Usual((object)oUniqueComponentManager), new Vulcan.__Usual((object)oStandardComponentManager));
        ListWindowFieldDataManager oSystemManager = new ListWindowSystemFieldDataManager(new Vulcan.__Usual((object)oProject));

        // Each data row is joined to tdb_field on its four keys (flag, group, group element,
        // field) to get the field type. The std_* columns are fixed constants, so the three
        // queries return the same extra columns.
        cQrySelectComponent = "SELECT d.*, f.type, 'tdb_data_componet' as tablename, FALSE as has_std_data, ''::text as std_text_data, NULL::numeric as std_numeric_data, NULL::bool as std_logical_data " +
            " FROM tdb_data_component d, tdb_component c, tdb_field f" +
            " WHERE d.component_id=c.id AND " +
            " f.flag_no=d.flag_no AND" +
            " f.group_no=d.group_no AND" +
            " f.group_element_no=d.group_element_no AND" +
            " f.field_no=d.field_no ";

        Vulcan.__Array aArgumentsComponent = new Vulcan.__Array(new Vulcan.__Usual[0]);

        cQrySelectStandardComponent = "SELECT d.*, f.type, 'tdb_data_standard_component' as tablename, FALSE as has_std_data, ''::text as std_text_data, NULL::numeric as std_numeric_data, NULL::bool as std_logical_data " +
            " FROM tdb_data_standard_component d, tdb_standard_component c, tdb_field f" +
            " WHERE d.standard_component_id=c.id AND " +
            " f.flag_no=d.flag_no AND" +
            " f.group_no=d.group_no AND" +
            " f.group_element_no=d.group_element_no AND" +
            " f.field_no=d.field_no ";

        Vulcan.__Array aArgumentsStandardComponent = new Vulcan.__Array(new Vulcan.__Usual[0]);

        cQrySelectSystem = "SELECT d.*, f.type, FALSE as has_std_data, ''::text as std_text_data, NULL::numeric as std_numeric_data, NULL::bool as std_logical_data " +
            " FROM tdb_data_system d, tdb_field f" +
            " WHERE " +
            " f.flag_no=d.flag_no AND" +
            " f.group_no=d.group_no AND" +
            " f.group_element_no=d.group_element_no AND" +
            " f.field_no=d.field_no ";

        Vulcan.__Array aArgumentsSystem = new Vulcan.__Array(new Vulcan.__Usual[0]);

        // Starting from FALSE lets each column add an OR clause. With no dynamic columns the
        // filter stays FALSE and every query returns no rows.
        cQryFieldFilter = " FALSE ";

        uint dwFieldCount = VulcanRTFuncs.Functions.ALen(aDynFieldColums);
        for (int dwFields = 0; dwFields < (int)dwFieldCount; dwFields++)
        {
            oItemFilter = (Domain.DynGui.FieldCache)Vulcan.__Usual.ToObject(aDynFieldColums.__GetElement(dwFields));

            // Each column adds four placeholders and the same four values, in the same order, to
            // all three argument arrays. For example, two columns give eight arguments per array
            // before any WHERE argument is added, which matches the order of the placeholders in
            // the final SQL.
            cQryFieldFilter += " OR (d.flag_no=? AND d.group_no=? AND d.group_element_no=? AND d.field_no=?) ";

            Library.Functions.AAppend(aArgumentsComponent, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oItemFilter.FlagNo, (Vulcan.__Usual)oItemFilter.GroupNo, (Vulcan.__Usual)oItemFilter.GroupElementNo, (Vulcan.__Usual)oItemFilter.FieldNo }));

            Library.Functions.AAppend(aArgumentsStandardComponent, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oItemFilter.FlagNo, (Vulcan.__Usual)oItemFilter.GroupNo, (Vulcan.__Usual)oItemFilter.GroupElementNo, (Vulcan.__Usual)oItemFilter.FieldNo }));

            Library.Functions.AAppend(aArgumentsSystem, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oItemFilter.FlagNo, (Vulcan.__Usual)oItemFilter.GroupNo, (Vulcan.__Usual)oItemFilter.GroupElementNo, (Vulcan.__Usual)oItemFilter.FieldNo }));
        }

        // For a single component the WHERE arguments are appended after all the field-filter
        // arguments, so the "c.id = ?" placeholder, which comes last in the SQL, gets its ID.
        if (oItem is TdbComponent)
        {
            TdbComponent oComponent = (TdbComponent)oItem;
            lShowComponentOnly = true;
            cQryWhereComponent = "c.id = ?";
            VulcanRTFuncs.Functions.AAdd(aArgumentsComponent, (Vulcan.__Usual)oComponent.ID);

            // A StandardComponentId of 0 means there is no standard component, so that query is
            // turned off with FALSE rather than given an ID.
            if (oComponent.StandardComponentId != 0)
            {
                cQryWhereStandardComponent = "c.id = ?";
                VulcanRTFuncs.Functions.AAdd(aArgumentsStandardComponent, (Vulcan.__Usual)oComponent.StandardComponentId);
            }
            else
            {
                cQryWhereStandardComponent = "FALSE";
            }

            oComponent.ListWindowFieldDataManager = oComponentManager;
        }
        else
        {
            List<int> aSystemIds = new List<int>();
            List<int> aComponentIds = new List<int>();
            List<int> aStandardComponentIds = new List<int>();

            uint dwItemCount;

            if (lListFilledFromSearch)
            {
                // Search result is in list so just use it.

                cQryWhereComponent = " FALSE ";
                cQryWhereStandardComponent = " FALSE ";
                cQryWhereSystem = " FALSE ";

                dwItemCount = VulcanRTFuncs.Functions.ALen(aItems);
                for (int dwNo = 0; dwNo < (int)dwItemCount; dwNo++)
                {
                    object oListItem = Vulcan.__Usual.ToObject(aItems.__GetElement(dwNo));

                    if (oListItem is TdbComponent)
                    {
                        TdbComponent oComponent = (TdbComponent)oListItem;

                        aComponentIds.Add(oComponent.ID);

                        if (oComponent.StandardComponentId != 0)
                        {
                            aStandardComponentIds.Add(oComponent.StandardComponentId);
                        }

                        oComponent.ListWindowFieldDataManager = oComponentManager;
                    }
                    else if (oListItem is TdbSystem)
                    {
                        TdbSystem oSystem = (TdbSystem)oListItem;
                        aSystemIds.Add(oSystem.ID);
                        oSystem.ListWindowFieldDataManager = oSystemManager;
                    }
                }

                if (aComponentIds.Any())
                {
                    // The IDs are ints, so string.Join writes them as a plain list. For example,
                    // IDs 4, 7 and 9 give " FALSE  OR c.id IN (4, 7, 9) ".
                    cQryWhereComponent += " OR c.id IN (" + string.Join(", ", aComponentIds) + ") ";
                }
                if (aStandardComponentIds.Any())
                {
                    cQryWhereStandardComponent += " OR c.id IN (" + string.Join(", ", aStandardComponentIds) + ") ";
                }
                if (aSystemIds.Any())
                {
                    cQryWhereSystem += " OR d.system_id IN (" + string.Join(", ", aSystemIds) + ") ";
                }
            }
            else
            {
                //Simulate search
                cQryWhereComponent = " FALSE ";
                cQryWhereStandardComponent = " FALSE ";
                cQryWhereSystem = " FALSE ";

                dwItemCount = VulcanRTFuncs.Functions.ALen(aItems);
                for (int dwNo = 0; dwNo < (int)dwItemCount; dwNo++)
                {
                    object oListItem = Vulcan.__Usual.ToObject(aItems.__GetElement(dwNo));

                    if (oListItem is TdbSystem)
                    {
                        TdbSystem oSystem = (TdbSystem)oListItem;
                        // Here the listed systems' IDs also go into aComponentIds. They are
                        // matched against the components' system column below, so the component
                        // query loads every component of each listed system.
                        aComponentIds.Add(oSystem.ID);
                        aSystemIds.Add(oSystem.ID);
                        oSystem.ListWindowFieldDataManager = oSystemManager;
                    }

                    // Listed components only get the manager and add their standard component ID.
                    // Their own IDs are not added, so their values are loaded through their system
                    // when that system is also listed.
                    if (oListItem is TdbComponent)
                    {
                        TdbComponent oComponent = (TdbComponent)oListItem;

                        oComponent.ListWindowFieldDataManager = oComponentManager;

                        if (oComponent.StandardComponentId != 0)
                        {
                            aStandardComponentIds.Add(oComponent.StandardComponentId);
                        }
                    }
                }

                if (aComponentIds.Any())
                {
                    cQryWhereComponent += " OR c.system IN (" + string.Join(", ", aComponentIds) + ") ";
                }
                if (aStandardComponentIds.Any())
                {
                    cQryWhereStandardComponent += " OR c.id IN (" + string.Join(", ", aStandardComponentIds) + ") ";
                }
                if (aSystemIds.Any())
                {
                    cQryWhereSystem += " OR d.system_id IN (" + string.Join(", ", aSystemIds) + ") ";
                }
            }
        }

        // The SQL is the fixed SELECT, then the field filter, then the WHERE clause, which is the
        // order the arguments were appended in.
        Vo.Library.SQLQuery qry = new Vo.Library.SQLQuery(oProject.Connection, cQrySelectComponent +
            " AND (" + cQryFieldFilter + ")" +
            " AND (" + cQryWhereComponent + ")" +
            " ORDER BY flag_no, group_no, group_element_no, field_no",
            aArgumentsComponent, (Vulcan.__Usual)false);

        // A failed query is only written to the debug output. The manager stays unbuilt, but it is
        // still attached to the records.
        if (qry.Success)
        {
            oUniqueComponentManager.Build(qry);
        }
        else
        {
            Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Unable to build manager for component");
        }
        qry.Close();

        qry = new Vo.Library.SQLQuery(oProject.Connection, cQrySelectStandardComponent +
            " AND (" + cQryFieldFilter + ")" +
            " AND (" + cQryWhereStandardComponent + ")" +
            " ORDER BY flag_no, group_no, group_element_no, field_no",
            aArgumentsStandardComponent, (Vulcan.__Usual)false);

        if (qry.Success)
        {
            oStandardComponentManager.Build(qry);
        }
        else
        {
            Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Unable to build manager for standard component");
        }
        qry.Close();

        // Skipped for a single component, since there is no system to load.
        if (!lShowComponentOnly)
        {
            qry = new Vo.Library.SQLQuery(oProject.Connection, cQrySelectSystem +
                " AND (" + cQryFieldFilter + ")" +
                " AND (" + cQryWhereSystem + ")" +
                " ORDER BY flag_no, group_no, group_element_no, field_no",
                aArgumentsSystem, (Vulcan.__Usual)false);

            if (qry.Success)
            {
                oSystemManager.Build(qry);
            }
            else
            {
                Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Unable to build manager for system");
            }
            qry.Close();
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CopyComponentSpesificationTo(params Vulcan.__Usual[] a)
    {
        // Copies the selected component's specification onto every editable component the user
        // checks in the chooser. After a failure with more targets left, the user is asked whether
        // to go on.
        DBRecord oAvailable = GetSelectedDBRecord();

        if (!(oAvailable is TdbComponent)) // Should never be triggered by menu items
        {
            return;
        }

        TdbComponent oComponent = (TdbComponent)oAvailable;

        Vulcan.__Array aComponentsTo = _CopyComponentSpesification(true, Language.GetLang("LANG_COPY_COMPONENT_SPESIFICATION_TO"));
        // Locked targets are dropped and listed in a warning. If every target was locked, the
        // empty result ends the command below.
        aComponentsTo = _GetEditableItems(aComponentsTo, new Vulcan.__Symbol("TDBCOMPONENT"), new Vulcan.__Symbol("NUMBER"), true);

        string cMessage = "";

        if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aComponentsTo))
        {
            return;
        }

        uint dwCount = VulcanRTFuncs.Functions.ALen(aComponentsTo);

        // With one target the message names the source and the target. With several it names only
        // the source.
        if (dwCount == 1)
        {
            TdbComponent oSelectedComponent = (TdbComponent)Vulcan.__Usual.ToObject(aComponentsTo.__GetElement(0));

            cMessage = Library.Functions.StringMergeArray(Language.GetLang("LANG_CONFIRM_COPY_SPESIFICATION_1"), new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oComponent.Number, (Vulcan.__Usual)oSelectedComponent.Number }));
        }
        else
        {
            cMessage = Library.Functions.StringMerge(Language.GetLang("LANG_CONFIRM_COPY_SPESIFICATION_MULTIPLE"), (Vulcan.__Usual)oComponent.Number);
        }

        if (Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), cMessage, this))
        {
            Library.Functions.ShowWaitCursor();

            // The counter is 1-based so that i < dwCount means targets remain after the current
            // one. For example, with three targets a failure on the third ends without a question.
            for (uint i = 1; i <= dwCount; i++)
            {
                TdbComponent oSelectedComponent = (TdbComponent)Vulcan.__Usual.ToObject(aComponentsTo.__GetElement((int)i - 1));

                if (!oSelectedComponent.CopySpesificationFrom(oComponent.ID))
                {
                    // When the user declines to go on, the loop breaks before refreshing the
                    // failed target. A failure that the user continues past still refreshes its
                    // row.
                    if (i < dwCount)
                    {
                        if (!Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), Language.GetLang("LANG_ERROR_OCCURRED_WHEN_COPYING_SPESIFICATION_QUERY_CONTINUE_NEXT"), this))
                        {
                            break;
                        }
                    }
                }

                UpdateItem(oSelectedComponent);
            }

            Library.Functions.ShowNormalCursor();
        }
    }

    public virtual void CopyToAnotherLocation()
    {
        // Copies each selected system into a location code the user picks, saves the copy, and
        // adds it to the list and to the view window's level items. Selected components are
        // ignored. Users whose TdbRights value is above 2 get no dialog and no copy.
        Vulcan.__Array aSelected = GetSelectedDBRecords();
        if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aSelected))
        {
            return;
        }

        // Stronger rights have lower values; the TDB windows let levels 1 and 2 edit (2 assumed for TdbRights.Edit, held nowhere).
        if ((int)oProject.User.TdbRights <= 2) // Only show if user has edit rights
        {
            Vulcan.__Array aLocations = ((TdbManager)oProject.TdbManager).Locations;
            // No known locations ends the command silently.
            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aLocations))
            {
                return;
            }

            Vo.ProjectLibrary.DynamicGUIDrawer oGDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer();
            Vo.ProjectLibrary.GUIElementComboBox oGLocation = new Vo.ProjectLibrary.GUIElementComboBox((Vulcan.__Usual)aLocations, (Vulcan.__Usual)5); // a list box, as TdbEditMultipleElementsDetailDialog's Locations combo
            // The default is element [0][1] of the locations array: the second entry of the first
            // row.
            oGLocation.DefaultVal = aLocations.__GetElement(new int[] { 0, 1 });
            oGDrawer.Add((Vulcan.__Usual)Language.GetLang("LANG_LOCATION_CODE"), new Vulcan.__Usual((object)oGLocation));
            Vo.ProjectLibrary.DynamicGUIDialog oDLocation = new Vo.ProjectLibrary.DynamicGUIDialog(new Vulcan.__Usual((object)this), (Vulcan.__Usual)1, (Vulcan.__Usual)Language.GetLang("LANG_CHOOSE_LOCATION_CODE"), new Vulcan.__Usual((object)oGDrawer));
            oDLocation.Show(3);
            // A cancelled dialog or an empty choice ends the command before the wait cursor is
            // set.
            if (oDLocation.Result != (Vulcan.__Usual)1 || VulcanRTFuncs.Functions.Empty(oDLocation.Values.__GetElement(0)))
            {
                return;
            }

            string cLocationCode = (string)oDLocation.Values.__GetElement(0);

            DBRecord oSelected;
            TdbSystem oDBNew;
            uint dwCnt = VulcanRTFuncs.Functions.ALen(aSelected);

            Library.Functions.ShowWaitCursor();
            for (int i = 0; i < (int)dwCnt; i++)
            {
                oSelected = (DBRecord)Vulcan.__Usual.ToObject(aSelected.__GetElement(i));

                if (!(oSelected is TdbSystem))
                {
                    continue;
                }

                // Do NOT copy the paint drawings as this shouldn't be copied into another location

                oDBNew = (TdbSystem)oSelected.Copy();
                // A failed Copy is skipped without a message.
                if (oDBNew == null)
                {
                    continue;
                }
                // RunNo is copied by hand, as in CopyComponentToSystem, and only the location
                // differs from the source.
                oDBNew.RunNo = ((TdbSystem)oSelected).RunNo;

                oDBNew.Location = cLocationCode;

                // An unsaved copy is dropped without a message. A saved one goes into the list in
                // NUMBER order and is added as a level item through the Owner window.
                if (oDBNew.Save())
                {
                    Add(oDBNew);
                    if (oDBNew is TdbSystem && oTdbViewWindow != null)
                    {
                        ((TdbViewWindow)Vulcan.__Usual.ToObject(Owner)).AddLevelItem(oDBNew);
                    }
                }
            }
            Library.Functions.ShowNormalCursor();
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CopyPartOfComponentSpesificationTo(params Vulcan.__Usual[] a)
    {
        // Copies only chosen fields of the selected component's specification onto chosen editable
        // components. The work is one batch of database calls, with a SELECT for each target and
        // field pair.
        DBRecord oAvailable = GetSelectedDBRecord();

        if (!(oAvailable is TdbComponent)) // Should never be triggered by menu items
        {
            return;
        }

        TdbComponent oComponent = (TdbComponent)oAvailable;

        // Choose spesification part

        TdbDynFieldSelectorDialog oFieldSelectorDialog = new TdbDynFieldSelectorDialog(this, oProject);
        oFieldSelectorDialog.Caption = Language.GetLang("LANG_CHOOSE_SPESIFICATION_TO_COPY");
        oFieldSelectorDialog.Show(3);

        Vulcan.__Array aSelectedFields;

        if (oFieldSelectorDialog.Result == (Vulcan.__Usual)1)
        {
            aSelectedFields = oFieldSelectorDialog.SelectedFields;
        }
        else
        {
            return;
        }

        // Pressing OK with no fields selected ends the command before the component chooser opens.
        if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aSelectedFields))
        {
            return;
        }

        // Choose components to copy spesification to

        Vulcan.__Array aComponentsTo = _CopyComponentSpesification(true, Language.GetLang("LANG_COPY_COMPONENT_SPESIFICATION_TO"));
        // Locked targets are dropped with a warning, as in CopyComponentSpesificationTo.
        aComponentsTo = _GetEditableItems(aComponentsTo, new Vulcan.__Symbol("TDBCOMPONENT"), new Vulcan.__Symbol("NUMBER"), true);

        if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aComponentsTo))
        {
            return;
        }

        string cMessage = "";

        uint dwComp = VulcanRTFuncs.Functions.ALen(aComponentsTo);

        if (dwComp == 1)
        {
            TdbComponent oSelectedComponent = (TdbComponent)Vulcan.__Usual.ToObject(aComponentsTo.__GetElement(0));

            cMessage = Library.Functions.StringMergeArray(Language.GetLang("LANG_CONFIRM_COPY_SPESIFICATION_1"), new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oComponent.Number, (Vulcan.__Usual)oSelectedComponent.Number }));
        }
        else
        {
            cMessage = Library.Functions.StringMerge(Language.GetLang("LANG_CONFIRM_COPY_SPESIFICATION_MULTIPLE"), (Vulcan.__Usual)oComponent.Number);
        }

        if (Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), cMessage, this))
        {
            Library.Functions.ShowWaitCursor();

            string cSQL = "";
            Vulcan.__Array aArgs = new Vulcan.__Array(new Vulcan.__Usual[0]);

            uint dwFields = VulcanRTFuncs.Functions.ALen(aSelectedFields);

            // Builds one statement per target and field, with six arguments each: source ID,
            // target ID, then the field's flag, group, group element and field numbers. For
            // example, three targets and two fields give six statements and 36 arguments.
            for (int i = 0; i < (int)dwComp; i++)
            {
                TdbComponent oSelectedComponent = (TdbComponent)Vulcan.__Usual.ToObject(aComponentsTo.__GetElement(i));

                for (int j = 0; j < (int)dwFields; j++)
                {
                    Domain.DynGui.FieldCache oFieldFilter = (Domain.DynGui.FieldCache)Vulcan.__Usual.ToObject(aSelectedFields.__GetElement(j));

                    cSQL += "SELECT tdb_copy_component_spesification_field(?,?,?,?,?,?); ";

                    VulcanRTFuncs.Functions.AAdd(aArgs, (Vulcan.__Usual)oComponent.ID);
                    VulcanRTFuncs.Functions.AAdd(aArgs, (Vulcan.__Usual)oSelectedComponent.ID);
                    VulcanRTFuncs.Functions.AAdd(aArgs, (Vulcan.__Usual)oFieldFilter.FlagNo);
                    VulcanRTFuncs.Functions.AAdd(aArgs, (Vulcan.__Usual)oFieldFilter.GroupNo);
                    VulcanRTFuncs.Functions.AAdd(aArgs, (Vulcan.__Usual)oFieldFilter.GroupElementNo);
                    VulcanRTFuncs.Functions.AAdd(aArgs, (Vulcan.__Usual)oFieldFilter.FieldNo);
                }
            }

            // The whole batch runs as one query, so a failure is reported once for all targets. It
            // is only written to the debug output.
            Vo.Library.SQLQuery qry = new Vo.Library.SQLQuery(oProject.Connection, cSQL, aArgs, (Vulcan.__Usual)false);

            if (!qry.Success)
            {
                Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR unable to copy component");
            }

            qry.Close();

            // Every target is refreshed whether or not the batch succeeded.
            for (int i = 0; i < (int)dwComp; i++)
            {
                TdbComponent oSelectedComponent = (TdbComponent)Vulcan.__Usual.ToObject(aComponentsTo.__GetElement(i));
                UpdateItem(oSelectedComponent);
            }

            Library.Functions.ShowNormalCursor();
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CreateStandardComponentData(params Vulcan.__Usual[] a)
    {
        // Only editable selected components are used, and locked ones are listed in a warning. A
        // null result from the choose manager means the user cancelled, so nothing is refreshed or
        // notified.
        Vulcan.__Array aComponents = GetSelectedEditableComponents(true);
        if (oChooseManager.ChooseStandardComponentForItems(aComponents) == null)
        {
            return;
        }

        Library.Functions.ShowWaitCursor();

        uint dwLen = VulcanRTFuncs.Functions.ALen(aComponents);
        for (int dwi = 0; dwi < (int)dwLen; dwi++)
        {
            UpdateItem((DBItem)Vulcan.__Usual.ToObject(aComponents.__GetElement(dwi)));
        }

        oTdbViewWindow.Notify((Vulcan.__Usual)new Vulcan.__Symbol("STANDARDCOMPONENTCHANGED"));

        Library.Functions.ShowNormalCursor();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CreateStandardComponentFromUniqueComponent(params Vulcan.__Usual[] a)
    {
        // Turns the selected unique component into a new standard component. The user edits a new
        // standard component that starts from the unique component's data. Once it is saved, the
        // specification and files go to it, the component is made standard, and a classification
        // record links the two.
        DBRecord oAvailable = GetSelectedDBRecord();

        if (!(oAvailable is TdbComponent)) // Should never be triggered by menu items
        {
            return;
        }

        TdbComponent oComponent = (TdbComponent)oAvailable;

        // ID 0 gives a new, unsaved record.
        TdbStandardComponent oStandardComponentNew = new TdbStandardComponent(0, oProject);

        TdbNewStandardComponentDetailDialog oStandardComponentDetailDialog = new TdbNewStandardComponentDetailDialog(new Vulcan.__Usual((object)this), new Vulcan.__Usual((object)oProject), new Vulcan.__Usual((object)oStandardComponentNew));
        oStandardComponentNew.Name = oComponent.Name;
        oStandardComponentNew.Description = oComponent.Description;
        oStandardComponentNew.AlternativeNo = oComponent.AlternativeNo;
        oStandardComponentNew.ProductName = oComponent.ProductName;
        oStandardComponentNew.ManufacturerId = oComponent.ManufacturerId;
        oStandardComponentNew.ManufacturerName = oComponent.ManufacturerName;
        oStandardComponentNew.ManufacturerOrgNo = oComponent.ManufacturerOrgNo;
        oStandardComponentNew.SupplierId = oComponent.SupplierId;
        oStandardComponentNew.SupplierName = oComponent.SupplierName;
        oStandardComponentNew.SupplierOrgNo = oComponent.SupplierOrgNo;
        // The dialog is created before the fields are filled, so Load runs again afterwards to
        // show the copied manufacturer and supplier data.
        oStandardComponentDetailDialog.Load(oStandardComponentNew, true); // Do explicit load to fill in manufacturer and supplier data
        oStandardComponentDetailDialog.Show(3);
        if (oStandardComponentDetailDialog.Result == (Vulcan.__Usual)1)
        {
            // Save must succeed first. The copy, the file move, MakeStandard and the
            // classification all use the new ID.
            if (oStandardComponentNew.Save())
            {
                oStandardComponentNew.CopySpesificationFromComponent(oComponent);

                // Move files to new standard component
                // New standard = moved. Old component = copied
                oStandardComponentNew.MoveFilesFromComponent(oComponent);

                oComponent.MakeStandard(oStandardComponentNew, false);

                // A new classification row (ID 0) gives the standard component the unique
                // component's classification ID.
                TdbStandardComponentClassification oClassification = new TdbStandardComponentClassification(0, oProject);
                oClassification.Classification = oComponent.ClassificationId;
                oClassification.StandardComponentId = oStandardComponentNew.ID;
                oClassification.Save();

                UpdateItem(oComponent);

                oTdbViewWindow.Notify((Vulcan.__Usual)new Vulcan.__Symbol("SPESIFICATIONDATACHANGED"));
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void DropStandardComponentData(params Vulcan.__Usual[] a)
    {
        // Clears the standard component on every editable selected component, with no
        // confirmation, then refreshes those rows and notifies the view window.
        Vulcan.__Array aComponents = GetSelectedEditableComponents(true);

        uint dwLen = VulcanRTFuncs.Functions.ALen(aComponents);

        oChooseManager.ClearChooseStandardComponentForItems(aComponents);

        Library.Functions.ShowWaitCursor();

        for (int dwi = 0; dwi < (int)dwLen; dwi++)
        {
            UpdateItem((DBItem)Vulcan.__Usual.ToObject(aComponents.__GetElement(dwi)));
        }

        oTdbViewWindow.Notify((Vulcan.__Usual)new Vulcan.__Symbol("STANDARDCOMPONENTCHANGED"));

        Library.Functions.ShowNormalCursor();
    }

    public override int GetImageIndex(DBRecord oItem)
    {
        int ro = base.GetImageIndex(oItem);

        // Returns the base index unchanged.
        return ro;
    }

    public override int GetOverlayImageIndex(DBRecord oItem)
    {
        // Every item gets overlay index 0.
        int iOverlayIndex = 0;

        return iOverlayIndex;
    }

    public virtual Vulcan.__Array GetSelectedEditableComponents(bool lWarnIfCantEditAll)
    {
        // Passes the selected records to _GetEditableItems to keep editable TdbComponent records,
        // listed by NUMBER.
        return _GetEditableItems(GetSelectedDBRecords(), new Vulcan.__Symbol("TDBCOMPONENT"), new Vulcan.__Symbol("NUMBER"), lWarnIfCantEditAll);
    }

    public virtual Vulcan.__Array GetSelectedEditableSystems(bool lWarnIfCantEditAll)
    {
        // Same as GetSelectedEditableComponents, but keeps TdbSystem records.
        return _GetEditableItems(GetSelectedDBRecords(), new Vulcan.__Symbol("TDBSYSTEM"), new Vulcan.__Symbol("NUMBER"), lWarnIfCantEditAll);
    }

    /// <summary>
    /// Selects, in the view window, the standard component of the selected component. It does
    /// nothing for a system, a unique component, or a component with no standard component.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void GoToStandardComponent(params Vulcan.__Usual[] a)
    {
        DBRecord oSelected = GetSelectedDBRecord();

        if (!(oSelected is TdbComponent))
        {
            return;
        }

        TdbComponent oComponent = (TdbComponent)oSelected;

        if (oComponent.IsUnique) // Can not locate unique components
        {
            return;
        }

        TdbStandardComponent oRecord = oComponent.GetStandardComponent();

        if (oRecord != null)
        {
            oTdbViewWindow.SelectStandardComponent(oRecord);
        }
    }

    public virtual TdbSystemClassification Classification
    {
        set
        {
            // Only stores the value.
            oClassification = value;
        }
    }

    /// <summary>
    /// After the base class replaces the contents, the first row is selected and focused. The view
    /// window hears about it directly only when the array has exactly one record. An empty array,
    /// or one whose list view has no rows, sends null so the view clears its selection. With
    /// several records no selection change is sent here.
    /// </summary>
    public override Vulcan.__Array Items
    {
        set
        {
            base.Items = value;

            if (VulcanRTFuncs.Functions.ALen(value) != 0 && ((Vulcan.VO.ListView)oListView).ItemCount > (Vulcan.__Usual)0)
            {
                // The list view's item index here is 1-based, so 1 is the first row. The changed
                // attributes take effect only when they are written back with SetItemAttributes.
                Vulcan.VO.ListViewItem oListViewItem = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(((Vulcan.VO.ListView)oListView).GetItemAttributes((Vulcan.__Usual)1));
                oListViewItem.Selected = true;
                oListViewItem.Focused = true;
                ((Vulcan.VO.ListView)oListView).SetItemAttributes(new Vulcan.__Usual((object)oListViewItem));

                if (VulcanRTFuncs.Functions.ALen(value) == 1)
                {
                    oTdbViewWindow.ListSelectionChanged((DBRecord)Vulcan.__Usual.ToObject(value.__GetElement(0)));
                }
            }
            else
            {
                oTdbViewWindow.ListSelectionChanged((DBRecord)null);
            }
        }
    }

    public virtual bool ListFilledFromSearch
    {
        set
        {
            // Chooses the search or non-search branch in BuildListWindowFieldDataManager.
            lListFilledFromSearch = value;
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
    public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oMenuInitEvent = default(Vulcan.__Usual);
        if (a != null && a.Length > 0)
        {
            oMenuInitEvent = a[0];
        }

        // Menus that are not a _Menu go straight to the base handling, without any item changes.
        if (!(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oMenuInitEvent), "Menu")) is Vo.ProjectLibrary._Menu))
        {
            return base.MenuInit(oMenuInitEvent);
        }

        // The first two items copy their enabled state from the view window's toolbar, so the menu
        // and toolbar agree.
        Vo.ProjectLibrary._Menu oMenu = (Vo.ProjectLibrary._Menu)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oMenuInitEvent), "Menu"));

        // Cut & Paste

        if ((bool)VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)oTdbViewWindow).ToolBar, "IsEnabled", new Vulcan.__Usual[] { (Vulcan.__Usual)1230, (Vulcan.__Usual)new Vulcan.__Symbol("MENUITEMID") }))
        {
            oMenu.EnableItem(1230);
        }
        else
        {
            oMenu.DisableItem(1230);
        }

        if ((bool)VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)oTdbViewWindow).ToolBar, "IsEnabled", new Vulcan.__Usual[] { (Vulcan.__Usual)1240, (Vulcan.__Usual)new Vulcan.__Symbol("MENUITEMID") }))
        {
            oMenu.EnableItem(1240);
        }
        else
        {
            oMenu.DisableItem(1240);
        }

        // Drop spesification and standard component

        DBRecord oSelected = GetSelectedDBRecord();

        // With no selection these items are off. A selection turns the first two on, and the third
        // only for a system.
        if (oSelected == null)
        {
            oMenu.DisableItem(1229);
            oMenu.DisableItem(1231);
            oMenu.DisableItem(1368);
        }
        else
        {
            oMenu.EnableItem(1229);
            oMenu.EnableItem(1231);

            if (oSelected is TdbSystem)
            {
                oMenu.EnableItem(1368);
            }
            else
            {
                oMenu.DisableItem(1368);
            }
        }

        // This item follows the selected record's Editable flag.
        if (oSelected != null && oSelected.Editable)
        {
            oMenu.EnableItem(1233);
        }
        else
        {
            oMenu.DisableItem(1233);
        }

        // Copy spesification to component

        if (oSelected is TdbComponent && ((Vulcan.VO.ListView)oListView).SelectedCount == (Vulcan.__Usual)1)
        {
            oMenu.EnableItem(1250);

            TdbComponent oComponent = (TdbComponent)oSelected;

            if (!oComponent.IsUnique)
            {
                oMenu.EnableItem(1289);
            }
            else
            {
                oMenu.DisableItem(1289);
            }
        }
        else
        {
            oMenu.DisableItem(1250);
            oMenu.DisableItem(1289);
        }

        // This item is set only for a single editable component, on when it is unique. In other
        // cases its state is left as it was.
        if (oSelected is TdbComponent)
        {
            if (((Vulcan.VO.ListView)oListView).SelectedCount == (Vulcan.__Usual)1 && oSelected.Editable)
            {
                TdbComponent oComponent = (TdbComponent)oSelected;

                if (oComponent.IsUnique)
                {
                    oMenu.EnableItem(1288);
                }
                else
                {
                    oMenu.DisableItem(1288);
                }
            }
        }

        if (oSelected is TdbComponent)
        {
            oMenu.EnableItem(1251); // Copy spesification

            oMenu.EnableItem(1285); // Drop standard component

            oMenu.EnableItem(1286); // Create standard component data
        }
        else
        {
            oMenu.DisableItem(1251);
            oMenu.DisableItem(1285);
            oMenu.DisableItem(1286);
        }

        // This item is on only when exactly one row is selected.
        if (((Vulcan.VO.ListView)oListView).SelectedCount == (Vulcan.__Usual)1)
        {
            oMenu.EnableItem(1248);
        }
        else
        {
            oMenu.DisableItem(1248);
        }

        return base.MenuInit(oMenuInitEvent);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oMouseEvent", "aObjects" })]
    public override unsafe Vulcan.__Usual MouseDrag(params Vulcan.__Usual[] a)
    {
        // The name of the predefined Win32 cursor that LoadCursor loads when given a null
        // instance.
        const int IDC_NO = 32648;

        Vulcan.__Usual oMouseEvent = default(Vulcan.__Usual);
        if (a != null && a.Length > 0)
        {
            oMouseEvent = a[0];
        }

        // After the base drag handling, the cursor is set to the system "no" cursor. aObjects is
        // not read.
        base.MouseDrag(oMouseEvent);

        VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, (Vulcan.__Psz)(void*)IDC_NO));

        return Vulcan.__Usual._NIL;
    }

    public override bool Remove(DBRecord oDBRecord)
    {
        TdbSystem oSystem = null;
        uint dwPos;

        // When the base class removes a system, its components that are listed are also taken out
        // of aItems and the list view. The view window's RemoveLevelItem is then called with
        // oSystem, which is null when the removed record is not a system.
        bool lRemoved = base.Remove(oDBRecord);

        if (lRemoved)
        {
            if (oDBRecord is TdbSystem)
            {
                uint dwCount;

                oSystem = (TdbSystem)oDBRecord;
                Vulcan.__Array aComponents = oSystem.Components;

                dwCount = VulcanRTFuncs.Functions.ALen(aComponents);
                for (int i = 0; i < (int)dwCount; i++)
                {
                    // Find component in array.

                    dwPos = VulcanRTFuncs.Functions.AScan((Vulcan.__Usual)aItems, aComponents.__GetElement(i));
                    // AScan gives a 1-based position, or 0 when the component is not listed.
                    if (dwPos != 0)
                    {
                        // Remove from array and list

                        VulcanRTFuncs.Functions.ADel(aItems, dwPos);
                        // ADel shifts the later elements down and leaves an empty last slot, so
                        // ASize drops that slot to shorten the array by one.
                        VulcanRTFuncs.Functions.ASize(aItems, VulcanRTFuncs.Functions.ALen(aItems) - 1u);
                        // REMOVE takes the component's row out of the list view, after it has
                        // already left aItems.
                        _UpdateItem((DBRecord)Vulcan.__Usual.ToObject(aComponents.__GetElement(i)), new Vulcan.__Symbol("REMOVE"));
                    }
                }
            }

            oTdbViewWindow.RemoveLevelItem(oSystem);
        }

        return lRemoved;
    }

    public override void UpdateItem(DBItem oItem)
    {
        // Items that are not in the list view are ignored. Seek returns an empty value for them,
        // so no refresh happens.
        if (VulcanRTFuncs.Functions.Empty(((Vulcan.VO.ListView)oListView).Seek(new Vulcan.__Usual((object)oItem), (Vulcan.__Usual)1)))
        {
            return;
        }

        base.UpdateItem(oItem);

        // A system refresh also refreshes those of its components that have a row in the list
        // view, so columns that depend on the system stay current.
        if (oItem is TdbSystem)
        {
            TdbSystem oSystem = (TdbSystem)oItem;

            Vulcan.__Array aComponents = oSystem.Components;

            uint dwCount = VulcanRTFuncs.Functions.ALen(aComponents);
            for (int i = 0; i < (int)dwCount; i++)
            {
                if (!VulcanRTFuncs.Functions.Empty(((Vulcan.VO.ListView)oListView).Seek(aComponents.__GetElement(i), (Vulcan.__Usual)1)))
                {
                    _UpdateItem((DBRecord)Vulcan.__Usual.ToObject(aComponents.__GetElement(i)), new Vulcan.__Symbol("UPDATE"));
                }
            }
        }
    }
}
