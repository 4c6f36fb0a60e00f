/*
 * Updates existing project rooms from spreadsheet rows, matched by room function number, and can
 * link each room to room data sheet and item-list templates. BuildImportAttributes puts the
 * mandatory function-number column from InitializeAttributes first, then adds the room, template
 * and list columns. _ValidateImportAttributes fills the template map. BeforeImport resets the
 * per-run room dictionary and reads the key column. ImportRow then runs once per row and records
 * each room it accepts, so AfterImport can report project rooms no row named and fill dependent
 * logical fields. The checkboxes created in AddExtraSettings are read during the import, so they
 * must exist first.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vo.Library;
using Vo.ProjectLibrary;
using Domain;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

public class RoomExcelUpdaterDialog : ExcelUpdaterDialog
{
    /// <summary>
    /// Mandatory function-number column; its DataColInRow locates the key cell of every row.
    /// </summary>
    ImportAttribute oFuncNoAttribute;
    /// <summary>
    /// When ticked, AfterImport logs every project room that no imported row registered.
    /// </summary>
    GUIElementLogical oCheckForRoomsInDBNotInExcelGE;

    /// <summary>
    /// One-based column of the function number, captured in BeforeImport; column 3, for example, is
    /// read from array index 2.
    /// </summary>
    int nFuncNoCol;
    /// <summary>
    /// Rooms registered during the current run, keyed by ID; a second row for the same room is
    /// rejected, and AfterImport compares the database rooms against this set.
    /// </summary>
    Dictionary<int, Room> oRoomHash;

    /// <summary>
    /// Templates keyed by their room function number, filled by LoadRoomTemplates and looked up
    /// with the template cells of each row.
    /// </summary>
    Dictionary<string, StandardRoom> oRoomTemplateMap;

    SimpleImportAttribute oTemplateRdsAttribute;
    /// <summary>
    /// One attribute per equipment list type, built only when the equipment rights check passes;
    /// CheckTemplateItemListAttributes walks them for each row.
    /// </summary>
    IList<TemplateItemListImportAttribute> oTemplateItemListAttributes;
    /// <summary>
    /// Unticked by default; when ticked, a room already linked to a different template is unlinked
    /// and relinked instead of being logged as an error.
    /// </summary>
    GUIElementLogical oOverwriteExistingRelation;
    /// <summary>
    /// True when RoomRights equals 2; BuildImportAttributes then offers only the NOTE room
    /// attribute.
    /// </summary>
    bool lHasLimitedRoomRights;
    /// <summary>
    /// True when EquipmentRights is 2 or less; it gates both the item-list columns and their
    /// per-row checks.
    /// </summary>
    bool lHasAtLeastLimitedEquipmentRights;

    SimpleImportAttribute oNoteAttribute;

    public RoomExcelUpdaterDialog(Window oOwner, Project oProject)
        : base(oOwner, oProject, true)
    {
        this.Caption = Language.GetLang("LANG_IMPORT_ROOMCORE");
        cNumberOfRowsAffected = Language.GetLang("LANG_ROOMWASUPDATED");
    }

    public override bool AfterImport(params __Usual[] args)
    {
        string lsFullName = "";
        bool llSuccess = true;
        if ((bool)oCheckForRoomsInDBNotInExcelGE.Value)
        {
            // Selects the non-deleted rooms of this project through their function structure,
            // ordered by function number, so the log lists missing rooms in that order.
            SQLQuery query = new SQLQuery(oProject.Connection,
                "SELECT r.id, r.room_func_no, r.name || COALESCE(', '|| r.description, '') as fullname FROM room r JOIN room_function_structure f ON (f.id=r.level) WHERE deleted IS FALSE AND f.project_id=? ORDER BY room_func_no", new __Array(new __Usual[] { oProject.Number }),
                false);
            bool llFirst = true;
            if (!query.Success)
            {
                query.Close();
                // A failed query returns false without running base.AfterImport.
                return false;
            }
            while (!query.EOF)
            {
                int id = (int)query.FieldGetByName("id");
                // A row rejected before its room is added to oRoomHash, such as an unknown,
                // deactivated or duplicate room, leaves that room reported here as well.
                if (!oRoomHash.ContainsKey(id))
                {
                    lsFullName = Library.Functions.FromDBToString(query.FieldGetByName("room_func_no")) + " - " +
                                 Library.Functions.FromDBToString(query.FieldGetByName("fullname"));
                    // The explanatory header is written only once, before the first missing room;
                    // later rooms log just "function number - full name".
                    if (llFirst)
                    {
                        oLogger.LogErrNoRow("\r\n" + Language.GetLang("LANG_CHECK_ROOMS_IN_DB_NOT_IN_EXCEL_ERROR_MSG") + "\r\n" + lsFullName);
                        llFirst = false;
                    }
                    else
                    {
                        oLogger.LogErrNoRow(lsFullName);
                    }
                }
                query.Skip(1);
            }
            query.Close();
        }
        // Runs only when at least one row was counted and dynamic attributes took part in the
        // import.
        if (oLogger.AffectedRows > 0 && IncludeDynamicAttributeInImport())
        {
            // For each room value stored in a field f2 whose disabled_by elements 3, 2 and 1 name
            // the group, group element and field of a logical field f1 with the same flag, inserts
            // true for f1 on that room, unless the room already has a row for f1; DISTINCT keeps
            // one row per combination.
            string sql =
                "INSERT INTO rfp_data_room(flag_no, group_no, group_element_no, field_no, logical_data, room) " +
                "SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room " +
                "FROM rfp_field f1, rfp_field f2, rfp_data_room d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND NOT EXISTS (select * from rfp_data_room d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.room=d2.room)";
            SQLQuery query = new SQLQuery(oProject.Connection, sql, null);
            llSuccess = query.Success;
            query.Close();
        }
        // base.AfterImport is evaluated first, so it runs even when the insert failed; the result
        // is false if either part failed.
        return base.AfterImport() && llSuccess;
    }


    public override bool BeforeImport(params __Usual[] args)
    {
        // A fresh dictionary per run means duplicate rooms are detected only within one import.
        oRoomHash = new Dictionary<int, Room>();
        nFuncNoCol = oFuncNoAttribute.DataColInRow;
        // Returns false when the function-number attribute has no column assigned (0 or less).
        return nFuncNoCol > 0;
    }

    public override bool _ValidateImportAttributes(__Array aAttribs)
    {
        bool lOk = base._ValidateImportAttributes(aAttribs);

        // Templates are reloaded on every validation, whatever the base validation returned.
        LoadRoomTemplates();

        return lOk;
    }

    public override __Array BuildImportAttributes(params __Usual[] args)
    {
        RoomManager oRoomManager = (RoomManager) oProject.RoomManager;
        __Array oCustomAttrib = oRoomManager.ImportAttribs();
        lHasLimitedRoomRights = (int)oProject.User.RoomRights == 2;
        lHasAtLeastLimitedEquipmentRights =
                        (int)oProject.User.EquipmentRights <= 2;

        // Cuts the room attribute list down to the first SimpleImportAttribute whose assign symbol
        // is NOTE; if none is found, the list stays empty.
        if (lHasLimitedRoomRights)
        {
            __Array oNewAttribs = new __Array(new __Usual[0]);
            // ALen gives a one-based count, so element lnCntr is read at zero-based index lnCntr -
            // 1.
            int lnSize = (int) VulcanRTFuncs.Functions.ALen(oCustomAttrib);
            for (int lnCntr = 1; lnCntr <= lnSize; lnCntr++)
            {
                object oElement = __Usual.ToObject(oCustomAttrib.__GetElement(lnCntr - 1));
                if (oElement is SimpleImportAttribute)
                {
                    SimpleImportAttribute oAttribute = (SimpleImportAttribute) oElement;
                    if (oAttribute.AssignSymbol == new __Symbol("NOTE"))
                    {
                        oNoteAttribute = oAttribute;
                        VulcanRTFuncs.Functions.AAdd(oNewAttribs, oAttribute);
                        break;
                    }
                }
            }
            oCustomAttrib = oNewAttribs;
        }

        // The room data sheet template column is always offered, as an optional column, whatever
        // the user's rights.
        SimpleImportAttribute oTemplateRdsAttribute = new SimpleImportAttribute(Language.GetLang("LANG_RFP_STATUS"), new __Symbol("FOO"), "C", oProject);
        oTemplateRdsAttribute.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd(oCustomAttrib, oTemplateRdsAttribute);
        this.oTemplateRdsAttribute = oTemplateRdsAttribute;

        if (lHasAtLeastLimitedEquipmentRights)
        {
            IList<EquipmentListType> equipmentListTypes = oProject.RoomPreferencesManager.EquipmentListTypes;
            oTemplateItemListAttributes = new List<TemplateItemListImportAttribute>(equipmentListTypes.Count);
            foreach (EquipmentListType listType in equipmentListTypes)
            {
                TemplateItemListImportAttribute templateItemListImportAttribute = new TemplateItemListImportAttribute(Language.GetLang("LANG_EQUIPMENT_STATUS")+" - "+listType.Name, new __Symbol("FOO"), "C", oProject, listType);
                templateItemListImportAttribute.IsMandatory = false;
                VulcanRTFuncs.Functions.AAdd(oCustomAttrib, templateItemListImportAttribute);
                oTemplateItemListAttributes.Add(templateItemListImportAttribute);
            }
        }

        // These feed dynamic field import: ImportRow hands the room to oFieldDataManager when the
        // row contains dynamic attributes.
        oWindowCache = oProject.RFPWindowCache;
        oFieldDataManager = new RFPFieldDataManager(oProject);
        cDynDataName = Language.GetLang("LANG_RFP");

        // The function-number attribute comes first, followed by the room, template and list
        // columns.
        return Library.Functions.ArrayMerge(aCustomAttributes, oCustomAttrib);
    }

    public override void NotifyImportDone(bool lCommitted)
    {
        // Sends ROOMCORECHANGED to the shell window whether or not the import was committed.
        VulcanRTFuncs.Functions.Send(oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("ROOMCORECHANGED"));
    }

    public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
    {
        // AfterImport and the template checks read these fields, so this method must run before
        // the import.
        oCheckForRoomsInDBNotInExcelGE = new GUIElementLogical();
        oDrawer.Add(Language.GetLang("LANG_CHECK_ROOMS_IN_DB_NOT_IN_EXCEL"), oCheckForRoomsInDBNotInExcelGE);
        oOverwriteExistingRelation = new GUIElementLogical(false);
        oDrawer.Add(Language.GetLang("LANG_OVERWRITE_EXISTING_TEMPLATE_RELATION"), oOverwriteExistingRelation);
    }

    /// <summary>
    /// Returns true to continue with the next row after a row-level problem has been logged; it
    /// returns false only when saving or an attribute import fails.
    /// </summary>
    public override bool ImportRow(__Array aRowData, __Array aAttributes)
    {
        bool hasDynamicAttribute = false;
        bool foundFirstMergableAttribute = false;
        string cNewFuncNo = "";
        // Reset for each row, so only this row's dynamic field save can mark it as affected.
        oLogger.CurrentRowAffected = false;

        cNewFuncNo = Library.Functions.FromDBToString(aRowData.__GetElement(nFuncNoCol - 1));
        // Rows with an empty function number are skipped without any log entry.
        if (VulcanRTFuncs.Functions.Empty(cNewFuncNo))
        {
            return true;
        }
        Room oRoom = new Room(0, oProject, null, false);

        // First load the Room from Excel Func-No
        if (!oRoom.LoadFromFuncNo(cNewFuncNo))
        {
            oLogger.LogErr(Language.GetLang("LANG_ROOMFUNCNONOTFOUND") + ": " + cNewFuncNo);
            return true;
        }
        if (oRoom.IsMarked)
        {
            oLogger.LogWarning(cNewFuncNo+": "+Language.GetLang("LANG_ROOM_IS_DEACTIVATED"));
            return true;
        }

        // AScan returns the position of the first attribute the block accepts, or 0 when none
        // does.
        if (VulcanRTFuncs.Functions.AScan(aAttributes, new IsDynamicImportAttributeBlock()) > 0)
        {
            hasDynamicAttribute = true;
            foundFirstMergableAttribute = true;
        }

        if (hasDynamicAttribute)
        {
            // A room with RFPType 0 first gets its own RFP so dynamic fields can be written;
            // RFPType 2 is refused and the row is skipped; other values pass unchanged.
            if (oRoom.RFPType == 0)
            {
                oRoom.CreateUniqueRFP();
            }
            else if (oRoom.RFPType == 2)
            {
                oLogger.LogErr(String.Format(Language.GetLang("LANG_CAN_NOT_UPDATE_STANDARD_RFP_FROM_STANDARD_ROOM"),oRoom.FullName));
                return true;
            }
        }
        // Registration happens before the attributes run, so a failure later in the row still
        // marks the room as imported.
        if (oRoomHash.ContainsKey(oRoom.ID))
        {
            oLogger.LogErr(cNewFuncNo + ": " + Language.GetLang("LANG_ROOM_ALREADY_IMPORTED"));
            return true;    // Continue import process, as error is handled
        }
        else
        {
            oRoomHash.Add(oRoom.ID, oRoom);
        }

        uint i;
        uint j = VulcanRTFuncs.Functions.ALen(aAttributes);
        if (hasDynamicAttribute)
        {
            oFieldDataManager.Item = oRoom;
        }
        for (i = 1; i <= j; i++)
        {
            ImportAttribute oAttribute = (ImportAttribute) __Usual.ToObject(aAttributes.__GetElement((int) i - 1));
            if (SkipImportAttribute(oAttribute))
            {
                continue;
            }
            // An importatribute is about to be executed.
            // If there is a attribute to be merged then the original Room has to be stored before
            // the first such attribute is executed. After that the fieldDataManager only
            // merges the field data in its collection.
            if ((foundFirstMergableAttribute) &&
                (oAttribute is DynamicImportAttribute))
            {
                foundFirstMergableAttribute = false;
                // The save also records attributes applied earlier in the loop; a failed save
                // aborts the row with false.
                if (!oRoom.Save())
                {
                    oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
                    return false;
                }
            }
            if (!oAttribute.ImportData(oRoom, aRowData))
            {
                oLogger.LogErrCol(oAttribute, Language.GetLang("LANG_ERROR_WHEN_IMPORTING_ATTRIBUTE"));
                return false;
            }
        }
        if (hasDynamicAttribute)
        {
            // NoChanges leaves the row unmarked, Success marks it affected, and any other result
            // aborts.
            SaveResult oFieldSaveResult = oFieldDataManager.SaveOptimized();
            if (oFieldSaveResult == SaveResult.NoChanges)
            {
                // Nothing saved
            }
            else if (oFieldSaveResult == SaveResult.Success)
            {
                oLogger.CurrentRowAffected = true;
            }
            else
            {
                oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                return false;
            }
        }

        // Set when this row has already been counted, so a template change does not count it a
        // second time; a saved room that also gets a template link adds 1, not 2.
        bool lSavedNoChange = false;
        if (oRoom.HasChanged)
        {
            if (!oRoom.Save())
            {
                oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
                return false;
            }
            oLogger.IncreaseAffectedRows(1);
            lSavedNoChange = true;
        }
        else if (oLogger.CurrentRowAffected)
        {
            oLogger.IncreaseAffectedRows(1);
            lSavedNoChange = true;
        }

        bool lTemplatesChanged = false;
        // Skipped when the template column is not mapped; a row can still create item-list
        // relations.
        if (oTemplateRdsAttribute.IncludeInImport)
        {
            lTemplatesChanged = lTemplatesChanged || CheckTemplateRdsAttribute(oRoom, aRowData, oLogger);
        }
        if (lHasAtLeastLimitedEquipmentRights)
        {
            // The item list templates of this row are checked even when the room data sheet
            // template changed.
            lTemplatesChanged = CheckTemplateItemListAttributes(oRoom, aRowData, oLogger) || lTemplatesChanged;
        }
        // Counts a row whose only effect was a new template relation.
        if (!lSavedNoChange && lTemplatesChanged)
        {
            oLogger.IncreaseAffectedRows(1);
        }

        return true;
    }

    protected override void InitializeAttributes(params __Usual[] args)
    {
        // Replaces aCustomAttributes with a one-element array, which BuildImportAttributes later
        // places before all other columns.
        oFuncNoAttribute = new CustomImportAttribute(Language.GetLang("LANG_ROOM_FUNC_NO"), oProject);
        oFuncNoAttribute.IsMandatory = true;
        aCustomAttributes = new __Array(new __Usual[] { oFuncNoAttribute });
    }

    /// <summary>
    /// Returns true only when a new relation was created; an empty cell, an unknown template, a
    /// type or list mismatch, an existing link to the same template, or a refused overwrite all
    /// return false, the last four with a logged error.
    /// </summary>
    bool CheckTemplateItemListAttribute(TemplateItemListImportAttribute oAttribute, Room oRoom, __Array aRowData, MsgLoggerShowsMessagesBase oLogger)
    {
        string cTemplateFuncNo = "";
        bool hasRelationBeenCreated = false;
        cTemplateFuncNo = Library.Functions.FromExcelToString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
        if (VulcanRTFuncs.Functions.Empty(cTemplateFuncNo))
        {
            return false;
        }
        if (!oRoomTemplateMap.ContainsKey(cTemplateFuncNo))
        {
            oLogger.LogErrCol(oAttribute, String.Format(Language.GetLang("LANG_COULD_NOT_FIND_ROOM_TEMPLATE_OR_ITEM_LIST_TEMPLATE"), cTemplateFuncNo));
            return false;
        }

        StandardRoom oTemplate = oRoomTemplateMap[cTemplateFuncNo];
        // Type checks apply only to templates with a TemplateType; a template whose type is empty
        // passes for any list type.
        if (!VulcanRTFuncs.Functions.Empty(oTemplate.TemplateType))
        {
            if (!oTemplate.IsEquipmentTemplate)
            {
                oLogger.LogErrCol(oAttribute, String.Format(Language.GetLang("LANG_TEMPLATE_IS_NOT_ITEM_LIST_TEMPLATE"), oTemplate.RoomFunctionNumber));
                return false;
            }

            // The template's list type ID must equal the list type of this column.
            if (oAttribute.EquipmentListType.Id != oTemplate.EquipmentListTypeId)
            {
                oLogger.LogErrCol(oAttribute, String.Format(
                                                   Language.GetLang(
                                                                    "LANG_ITEM_LIST_TEMPLATE_HAS_WRONG_ITEM_LIST_TYPE"),
                                                   oTemplate.RoomFunctionNumber, oAttribute.EquipmentListType.Name));
                return false;
            }
        }

        // Local function that sets the captured flag, so the final return reports the creation.
        void CreateStandardRFPForRoom()
        {
            oRoom.CreateStandardEquipment(oTemplate.ID, oAttribute.EquipmentListType);
            hasRelationBeenCreated = true;
        }

        // A value above 0 means the room already has an item list of this type.
        if (oRoom.EquipmentTypeFor(oAttribute.EquipmentListType) > 0)
        {
            if (oRoom.EquipmentStandardRoomFor(oAttribute.EquipmentListType) == oTemplate.ID) {
                return false; // RFP is already set to correct standardRoom
            }
            else {
                // Switching from one template to another
                if ((bool) oOverwriteExistingRelation.Value)
                {
                    // The existing list is deleted before the new template is applied.
                    oRoom.DeleteEquipment(oAttribute.EquipmentListType);
                    CreateStandardRFPForRoom();
                }
                else
                {
                    oLogger.LogErrCol(oAttribute, String.Format(Language.GetLang("LANG_ROOM_HAS_ITEM_LIST"), oRoom.RoomFunctionNumber, oAttribute.EquipmentListType.Name));
                    return false;
                }
            }
        }
        else
        {
            CreateStandardRFPForRoom();
        }

        return hasRelationBeenCreated;
    }

    bool CheckTemplateItemListAttributes(Room oRoom, __Array aRowData, MsgLoggerShowsMessagesBase oLogger)
    {
        bool hasRelationBeenCreated = false;
        // Results are combined with OR, and the call is placed first so every column is processed.
        foreach (TemplateItemListImportAttribute attrib in oTemplateItemListAttributes)
        {
            if (attrib.IncludeInImport)
            {
                // Every list type of the row is checked, even after one has created a relation.
                hasRelationBeenCreated = CheckTemplateItemListAttribute(attrib, oRoom, aRowData, oLogger) || hasRelationBeenCreated;
            }
        }
        return hasRelationBeenCreated;
    }

    /// <summary>
    /// Same decision path as the item-list check, using RFPType and RFPStandardRoom; after an
    /// allowed overwrite, DeleteRFP runs and control falls through to CreateStandardRFP.
    /// </summary>
    bool CheckTemplateRdsAttribute(Room oRoom, __Array aRowData, MsgLoggerShowsMessagesBase oLogger)
    {
        string cTemplateFuncNo = "";
        cTemplateFuncNo = Library.Functions.FromExcelToString(aRowData.__GetElement(oTemplateRdsAttribute.DataColInRow - 1));
        if (VulcanRTFuncs.Functions.Empty(cTemplateFuncNo))
        {
            return false;
        }
        if (!oRoomTemplateMap.ContainsKey(cTemplateFuncNo))
        {
            oLogger.LogErrCol(oTemplateRdsAttribute, String.Format(Language.GetLang("LANG_COULD_NOT_FIND_ROOM_TEMPLATE_OR_RDS_TEMPLATE"), cTemplateFuncNo));
            return false;
        }

        StandardRoom oTemplate = oRoomTemplateMap[cTemplateFuncNo];
        // A template without a TemplateType is accepted here as a room data sheet template.
        if (!VulcanRTFuncs.Functions.Empty(oTemplate.TemplateType) && !oTemplate.IsRdsTemplate)
        {
            oLogger.LogErrCol(oTemplateRdsAttribute, String.Format(Language.GetLang("LANG_TEMPLATE_IS_NOT_RDS_TEMPLATE"), oTemplate.RoomFunctionNumber));
            return false;
        }

        // RFPType above 0 means the room already has an RFP; with 0 a standard RFP is created
        // directly.
        if (oRoom.RFPType > 0)
        {
            if (oRoom.RFPStandardRoom == oTemplate.ID)
            {   // RFP is already set to correct standardRoom
                return false;
            }
            else
            {   // Switching from one template to another
                if ((bool)oOverwriteExistingRelation.Value)
                {
                    oRoom.DeleteRFP();
                }
                else
                {
                    oLogger.LogErrCol(oTemplateRdsAttribute, String.Format(Language.GetLang("LANG_ROOM_HAS_RDS"), oRoom.RoomFunctionNumber));
                    return false;
                }
            }
        }

        oRoom.CreateStandardRFP(oTemplate.ID);
        return true;
    }

    void LoadRoomTemplates()
    {
        string lcSQL = "";
        SQLQuery oStdRoomSQL;
        StandardRoom oCurStd;
        string lcFullNo = "";

        // Reads every standard_room row without a project filter; Dictionary.Add throws if two
        // templates share a function number. If the query fails, the map stays empty and every
        // template cell is logged as not found.
        oRoomTemplateMap = new Dictionary<string, StandardRoom>();
        lcSQL = "SELECT * FROM standard_room s ORDER BY room_func_no";

        oStdRoomSQL = new SQLQuery(oProject.Connection, lcSQL, null, false);
        if (!oStdRoomSQL.Success)
        {
            oStdRoomSQL.Close();
            return;
        }
        while (!oStdRoomSQL.EOF)
        {
            oCurStd = new StandardRoom(oStdRoomSQL, oProject);
            // The list type ID is read from its own column after construction; the item-list check
            // compares against it.
            oCurStd.EquipmentListTypeId = oStdRoomSQL.FieldGetIntByName("equipment_list_type_id");

            lcFullNo = oCurStd.RoomFunctionNumber;
            oRoomTemplateMap.Add(lcFullNo, oCurStd);

            oStdRoomSQL.Skip(1);
        }
        oStdRoomSQL.Close();
    }

    /// <summary>
    /// One-argument code block for AScan that returns true when the argument is an instance of the
    /// class named DynamicImportAttribute.
    /// </summary>
    private sealed class IsDynamicImportAttributeBlock : Codeblock
    {
        internal IsDynamicImportAttributeBlock() : base(1)
        {
        }

        public override __Usual Eval(params __Usual[] args)
        {
            return VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(Codeblock._BlockArg(args, 0)), "DynamicImportAttribute");
        }
    }
}
