/*
 * Imports rooms from Excel rows into the project's level tree. InitializeAttributes adds the level
 * columns and a room-count column. BuildImportAttributes collects the room manager's columns,
 * makes NAME mandatory, and appends a template status column, plus one item-list template column
 * per equipment list type when the user's rights allow. _ValidateImportAttributes fills the
 * template map that the template columns need, BeforeImport loads the level tree and the room id
 * sequence, and ImportRow creates, fills and saves the rooms for one row. AfterImport adds derived
 * logical field rows in SQL and writes the id sequence back. The IVulcanDialog members let
 * VulcanDialogService host the window.
 */
using ExcelImporterWithLevelsDialog = Vo.ProjectLibrary.ExcelImporterWithLevelsDialog;
using SQLQuery = Vo.Library.SQLQuery;
namespace Vulcan.Vo
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using Torvoza.Galtenix.Classes;
    using vc = Vulcan.Vo;

    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class RoomExcelImporterDialog : ExcelImporterWithLevelsDialog, Desktop.Common.Dialogs.Legacy.IVulcanDialog
    {
        /// <summary>
        /// NAME column found in BuildImportAttributes; a row whose cell in this column is empty
        /// creates no room.
        /// </summary>
        private SimpleImportAttribute oNameAttribute;
        /// <summary>
        /// Maps each standard_room function number to its template. LoadRoomTemplates rebuilds it,
        /// and cell values must match a key exactly.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, StandardRoom> oRoomTemplateMap;
        /// <summary>
        /// Status column whose cell holds a template function number. It is kept out of the
        /// attribute loop and applied by CheckTemplateRdsAttribute.
        /// </summary>
        private SimpleImportAttribute oTemplateRdsAttribute;
        /// <summary>
        /// One column per equipment list type. It stays null when BuildImportAttributes finds the
        /// user's rights too low.
        /// </summary>
        private System.Collections.Generic.IList<TemplateItemListImportAttribute> oTemplateItemListAttributes;
        private bool lHasAtLeastLimitedEquipmentRights;
        /// <summary>
        /// Raised by EndDialog with the result code before the base dialog ends.
        /// </summary>
        private EventHandler<int> eDialogClosingEvent;

        public RoomExcelImporterDialog(IntPtr oOwner, Project oProject) : base(oOwner, oProject)
        {
            this.lEnableMatchedFields = true;
            this.Caption = Languages.Language.GetLang("LANG_IMPORT_ROOMS_FROM_EXCEL");
            this.cErrMsgUnableToAddLevelBecauseHasItems = Languages.Language.GetLang("LANG_LEVELS_HAS_ROOMS");
            this.cNumberOfRowsAffected = Languages.Language.GetLang("LANG_ROOMWASIMPORTED");
        }

        public override EventHandler<int> DialogClosingEvent
        {
            [MethodImpl(MethodImplOptions.NoOptimization)] get
            {
                return this.eDialogClosingEvent;
            }
            set
            {
                this.eDialogClosingEvent = value;
            }
        }

        /// <summary>
        /// Returns false only when levels cannot be read, an attribute fails or a save fails. A
        /// missing level, leaf-level breach, zero count or blank name logs at most and returns
        /// true, creating nothing.
        /// </summary>
        public override bool ImportRow(__Array aRowData, __Array aAttribs)
        {
            bool lHasDynamicAttributes = false;
            // Set true again only when dynamic field data is actually saved for a room of this
            // row.
            this.oLogger.CurrentRowAffected = false;
            if (!this._ReadLevels(aRowData))
            {
                this.oLogger.LogErr("Error reading levels - aborting");
                return false;
            }

            LevelItem oLevel = this.oCurrentLevel;
            if (oLevel == null || VulcanRTFuncs.Functions.Empty(oLevel.ID))
            {
                this.oLogger.LogErr(Languages.Language.GetLang("LANG_LEVEL_NOT_FOUND"));
                return true;
            }

            // Count cell "3" gives 3 rooms. A cell that FromExcelToInt turns into 0 or a negative
            // gives 0 and the row is skipped. When the count column is not imported, each row
            // gives 1 room. DataColInRow is 1-based, hence the -1.
            uint nQuantity;
            if (!this.oRoomQuantityAttrib.IncludeInImport)
            {
                nQuantity = 1;
            }
            else if (global::Library.Functions.FromExcelToInt(aRowData.__GetElement(this.oRoomQuantityAttrib.DataColInRow - 1)) > 0)
            {
                nQuantity = (uint) global::Library.Functions.FromExcelToInt(aRowData.__GetElement(this.oRoomQuantityAttrib.DataColInRow - 1));
            }
            else
            {
                nQuantity = 0;
            }

            if (nQuantity == 0 || VulcanRTFuncs.Functions.Empty(global::Library.Functions.FromExcelToString(aRowData.__GetElement(this.oNameAttribute.DataColInRow - 1))))
            {
                return true;
            }
            // Rooms can only go on leaf levels.
            if (oLevel.HasChildren)
            {
                this.oLogger.LogErr(Languages.Language.GetLang("LANG_UNABLE_TO_ADD_ITEM_LEVEL_HAS_SUB_LEVELS"));
                return true;
            }

            // AScan with a codeblock returns the 1-based position of the first element the block
            // accepts, or 0. DynamicAttributeBlock accepts DynamicImportAttribute instances.
            if (VulcanRTFuncs.Functions.AScan(new __Usual[] { aAttribs, new DynamicAttributeBlock() }) != 0)
            {
                lHasDynamicAttributes = true;
            }

            // Each room gets nCurrentId, which rises by one per room, so a count of 3 uses three
            // consecutive ids.
            for (uint nRoom = 1; nRoom <= nQuantity; nRoom++)
            {
                Room oRoom = new ImportRoom(this.nCurrentId, this.oProject, oLevel.ID);
                // With dynamic attributes, the room is saved once, just before the first dynamic
                // attribute is imported. Later dynamic attributes skip this save. The room also
                // gets its own RFP and becomes the field data manager's item before the loop.
                bool lSaveBeforeDynamic = lHasDynamicAttributes;
                if (lHasDynamicAttributes)
                {
                    oRoom.CreateUniqueRFP(new __Usual[0]);
                    this.oFieldDataManager.Item = oRoom;
                }

                uint nAttribs = VulcanRTFuncs.Functions.ALen(aAttribs);
                for (uint nAttrib = 1; nAttrib <= nAttribs; nAttrib++)
                {
                    ImportAttribute oAttribute = (ImportAttribute) __Usual.ToObject(aAttribs.__GetElement((int) nAttrib - 1));
                    // Template columns are not written onto the room here.
                    if (this.SkipImportAttribute(oAttribute))
                    {
                        continue;
                    }
                    if (lSaveBeforeDynamic && VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oAttribute), "DYNAMICIMPORTATTRIBUTE"))
                    {
                        lSaveBeforeDynamic = false;
                        if (!oRoom.Save())
                        {
                            this.oLogger.LogErr(Languages.Language.GetLang("LANG_ERROR_SAVING_ROOM"));
                            return false;
                        }
                    }
                    if (!oAttribute.ImportData(oRoom, aRowData))
                    {
                        this.oLogger.LogErrCol(oAttribute, Languages.Language.GetLang("LANG_ERROR_WHEN_IMPORTING_ATTRIBUTE"));
                        return false;
                    }
                }

                // Saved again after all attributes, since attributes after the dynamic save may
                // have changed the room.
                if (!oRoom.Save())
                {
                    this.oLogger.LogErr(Languages.Language.GetLang("LANG_ERROR_SAVING_ROOM"));
                    return false;
                }

                if (lHasDynamicAttributes)
                {
                    // NoChanges leaves the row marked unaffected, Saved marks it affected, and any
                    // other result fails the row.
                    SaveResult nResult = this.oFieldDataManager.SaveOptimized();
                    if (nResult == SaveResult.NoChanges)
                    {
                    }
                    else if (nResult == SaveResult.Saved)
                    {
                        this.oLogger.CurrentRowAffected = true;
                    }
                    else
                    {
                        this.oLogger.LogErr(Languages.Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                        return false;
                    }
                }

                // Template problems are only logged; they never make the row fail.
                if (this.oTemplateRdsAttribute.IncludeInImport)
                {
                    this.CheckTemplateRdsAttribute(oRoom, aRowData, this.oLogger);
                }
                if (this.lHasAtLeastLimitedEquipmentRights)
                {
                    this.CheckTemplateItemListAttributes(oRoom, aRowData, this.oLogger);
                }
                this.nCurrentId = this.nCurrentId + 1;
            }

            // Adds the full count, e.g. 3 for a row that created three rooms.
            this.oLogger.IncreaseAffectedRows((int) nQuantity);
            return true;
        }

        /// <summary>
        /// The SQL runs only after at least one affected row with dynamic attributes in the import.
        /// The base AfterImport always runs. Because of &amp;&amp; short-circuiting, _SetCurrentId
        /// runs only when the base and the SQL both succeed.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override bool AfterImport(params __Usual[] a)
        {
            bool lSuccess = true;
            if (this.oLogger.AffectedRows > 0 && this.IncludeDynamicAttributeInImport(new __Usual[0]))
            {
                // For each room with data in a field f2 whose disabled_by array names a logical
                // field f1 (element 1 field, 2 group element, 3 group) in the same flag, inserts
                // f1 with logical_data true, unless that room already has a row for f1. DISTINCT
                // keeps one row per pair.
                string cStatement = "INSERT INTO rfp_data_room(flag_no, group_no, group_element_no, field_no, logical_data, room) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room FROM rfp_field f1, rfp_field f2, rfp_data_room d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND NOT EXISTS (select * from rfp_data_room d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.room=d2.room)";
                SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cStatement, (__Array) null);
                lSuccess = oQuery.Success;
                oQuery.Close();
            }
            return base.AfterImport(new __Usual[0]) && lSuccess && this._SetCurrentId("room_id_seq");
        }

        /// <summary>
        /// Focus, GetHandle and GetCaption pass the window's focus, handle and caption through the
        /// IVulcanDialog interface.
        /// </summary>
        public override void Focus()
        {
            this.SetFocus(new __Usual[0]);
        }

        public override unsafe IntPtr GetHandle()
        {
            return (IntPtr) this.Handle(new __Usual[0]);
        }

        public override string GetCaption()
        {
            return (string) this.Caption;
        }

        /// <summary>
        /// The first argument, if any, is the result code. Subscribers get it as an int before base
        /// EndDialog receives the same value.
        /// </summary>
        [ClipperCallingConvention(new string[] { "nResult" })]
        public override __Usual EndDialog(params __Usual[] a)
        {
            __Usual nResult = default(__Usual);
            if (a != null && a.Length > 0)
            {
                nResult = a[0];
            }
            int nResultCode = (int) nResult;
            if (this.eDialogClosingEvent != null)
            {
                this.eDialogClosingEvent(this, nResultCode);
            }
            return base.EndDialog(new __Usual[] { nResult });
        }

        /// <summary>
        /// Fails the import when the room manager yields no level tree. Otherwise the result is
        /// that of reading room_id_seq.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override bool BeforeImport(params __Usual[] a)
        {
            RoomManager oRoomManager = (RoomManager) this.oProject.RoomManager;
            this.oTopLevel = oRoomManager.BuildLevelTreeSimple(new __Usual[0]);
            if (this.oTopLevel == null)
            {
                return false;
            }
            this.oLevelFactory = new RoomLevelItemSimpleFactory(this.oProject);
            return this._ReadCurrentId("room_id_seq");
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Array BuildImportAttributes(params __Usual[] a)
        {
            RoomManager oRoomManager = (RoomManager) this.oProject.RoomManager;
            __Array aAttribs = oRoomManager.ImportAttribs();
            // True when the user's EquipmentRights value compares at or below
            // PermissionLevel.Limited.
            this.lHasAtLeastLimitedEquipmentRights = this.oProject.User.EquipmentRights <= global::Domain.PermissionLevel.Limited;

            uint nAttribs = VulcanRTFuncs.Functions.ALen(aAttribs);
            for (uint nAttrib = 1; nAttrib <= nAttribs; nAttrib++)
            {
                __Usual uAttribute = aAttribs.__GetElement((int) nAttrib - 1);
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(uAttribute, "SIMPLEIMPORTATTRIBUTE"))
                {
                    SimpleImportAttribute oAttribute = (SimpleImportAttribute) __Usual.ToObject(uAttribute);
                    // Stops at the first simple attribute assigned to NAME.
                    if (oAttribute.AssignSymbol == new __Symbol("NAME"))
                    {
                        this.oNameAttribute = oAttribute;
                        this.oNameAttribute.IsMandatory = true;
                        break;
                    }
                }
            }

            // Optional column titled with LANG_RFP_STATUS, remembered as the template status
            // column.
            SimpleImportAttribute oStatusAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_RFP_STATUS"), new __Symbol("FOO"), "C", this.oProject);
            oStatusAttribute.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oStatusAttribute));
            this.oTemplateRdsAttribute = oStatusAttribute;

            if (this.lHasAtLeastLimitedEquipmentRights)
            {
                // Each list type adds a column titled LANG_EQUIPMENT_STATUS plus " - " and the
                // type name.
                System.Collections.Generic.IList<global::Domain.EquipmentListType> aListTypes = this.oProject.RoomPreferencesManager.EquipmentListTypes;
                this.oTemplateItemListAttributes = new System.Collections.Generic.List<TemplateItemListImportAttribute>(aListTypes.Count);
                foreach (global::Domain.EquipmentListType oListType in aListTypes)
                {
                    TemplateItemListImportAttribute oListAttribute = new TemplateItemListImportAttribute(Languages.Language.GetLang("LANG_EQUIPMENT_STATUS") + " - " + oListType.Name, new __Symbol("FOO"), "C", this.oProject, oListType);
                    oListAttribute.IsMandatory = false;
                    VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oListAttribute));
                    this.oTemplateItemListAttributes.Add(oListAttribute);
                }
            }

            // The RFP window cache and field data manager serve the dynamic attributes that
            // ImportRow saves.
            this.oWindowCache = this.oProject.RFPWindowCache;
            this.oFieldDataManager = new RFPFieldDataManager(this.oProject);
            this.cDynDataName = Languages.Language.GetLang("LANG_RFP");
            return global::Library.Functions.ArrayMerge(this.aCustomAttributes, aAttribs);
        }

        /// <summary>
        /// An empty cell does nothing and an unknown function number is logged. A template with an
        /// empty TemplateType is accepted for any list type. A typed template must be an equipment
        /// template of this column's list type before its equipment is created on the room.
        /// </summary>
        private void CheckTemplateItemListAttribute(TemplateItemListImportAttribute oAttribute, Room oRoom, __Array aRowData, MsgLoggerShowsMessagesBase oLogger)
        {
            string cTemplate = global::Library.Functions.FromExcelToString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
            if (VulcanRTFuncs.Functions.Empty(cTemplate))
            {
                return;
            }
            if (!this.oRoomTemplateMap.ContainsKey(cTemplate))
            {
                oLogger.LogErrCol(oAttribute, string.Format(Languages.Language.GetLang("LANG_COULD_NOT_FIND_ROOM_TEMPLATE_OR_ITEM_LIST_TEMPLATE"), cTemplate));
                return;
            }

            StandardRoom oTemplate = this.oRoomTemplateMap[cTemplate];
            if (!VulcanRTFuncs.Functions.Empty(oTemplate.TemplateType))
            {
                if (!oTemplate.IsEquipmentTemplate)
                {
                    oLogger.LogErrCol(oAttribute, string.Format(Languages.Language.GetLang("LANG_TEMPLATE_IS_NOT_ITEM_LIST_TEMPLATE"), oTemplate.RoomFunctionNumber));
                    return;
                }
                if (oAttribute.EquipmentListType.Id != oTemplate.EquipmentListTypeId)
                {
                    oLogger.LogErrCol(oAttribute, string.Format(Languages.Language.GetLang("LANG_ITEM_LIST_TEMPLATE_HAS_WRONG_ITEM_LIST_TYPE"), oTemplate.RoomFunctionNumber, oAttribute.EquipmentListType.Name));
                    return;
                }
            }
            oRoom.CreateStandardEquipment(oTemplate.ID, oAttribute.EquipmentListType);
        }

        /// <summary>
        /// Only columns included in the import are checked.
        /// </summary>
        private void CheckTemplateItemListAttributes(Room oRoom, __Array aRowData, MsgLoggerShowsMessagesBase oLogger)
        {
            foreach (TemplateItemListImportAttribute oAttribute in this.oTemplateItemListAttributes)
            {
                if (oAttribute.IncludeInImport)
                {
                    this.CheckTemplateItemListAttribute(oAttribute, oRoom, aRowData, oLogger);
                }
            }
        }

        /// <summary>
        /// A template with an empty TemplateType, or one marked as an RDS template, gives the room
        /// a standard RFP. Other typed templates and unknown numbers are only logged.
        /// </summary>
        private void CheckTemplateRdsAttribute(Room oRoom, __Array aRowData, MsgLoggerShowsMessagesBase oLogger)
        {
            string cTemplate = global::Library.Functions.FromExcelToString(aRowData.__GetElement(this.oTemplateRdsAttribute.DataColInRow - 1));
            if (VulcanRTFuncs.Functions.Empty(cTemplate))
            {
                return;
            }
            if (!this.oRoomTemplateMap.ContainsKey(cTemplate))
            {
                oLogger.LogErrCol(this.oTemplateRdsAttribute, string.Format(Languages.Language.GetLang("LANG_COULD_NOT_FIND_ROOM_TEMPLATE_OR_RDS_TEMPLATE"), cTemplate));
                return;
            }

            StandardRoom oTemplate = this.oRoomTemplateMap[cTemplate];
            if (!VulcanRTFuncs.Functions.Empty(oTemplate.TemplateType) && !oTemplate.IsRdsTemplate)
            {
                oLogger.LogErrCol(this.oTemplateRdsAttribute, string.Format(Languages.Language.GetLang("LANG_TEMPLATE_IS_NOT_RDS_TEMPLATE"), oTemplate.RoomFunctionNumber));
            }
            else
            {
                oRoom.CreateStandardRFP(oTemplate.ID);
            }
        }

        /// <summary>
        /// Templates are loaded whether or not validation passed, and the base result is returned
        /// unchanged.
        /// </summary>
        public override bool _ValidateImportAttributes(__Array aAttribs)
        {
            bool lValid = base._ValidateImportAttributes(aAttribs);
            this.LoadRoomTemplates();
            return lValid;
        }

        /// <summary>
        /// Resets the custom columns to one per level name followed by the room-count column.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        protected override void InitializeAttributes(params __Usual[] a)
        {
            this.aCustomAttributes = new __Array(new __Usual[0]);
            RoomManager oRoomManager = (RoomManager) this.oProject.RoomManager;
            this._AddLevelAttribs(oRoomManager.LevelNames);
            this.oRoomQuantityAttrib = new CustomImportAttribute(Languages.Language.GetLang("LANG_COUNT_ROOM"), this.oProject);
            VulcanRTFuncs.Functions.AAdd(this.aCustomAttributes, this.oRoomQuantityAttrib);
        }

        /// <summary>
        /// Publishes RoomCoreChanged whether or not the import was committed.
        /// </summary>
        public override void NotifyImportDone(bool lCommitted)
        {
            global::Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish<RoomCoreChanged>(new RoomCoreChanged());
        }

        /// <summary>
        /// The template columns are applied after the attribute loop by CheckTemplateRdsAttribute/
        /// CheckTemplateItemListAttributes, not written onto the room.
        /// </summary>
        private bool SkipImportAttribute(ImportAttribute oAttribute)
        {
            // The `as` cast yields null for other attribute types, so Contains finds only
            // item-list template columns.
            return oAttribute == this.oTemplateRdsAttribute ||
                (this.oTemplateItemListAttributes != null && this.oTemplateItemListAttributes.Contains(oAttribute as TemplateItemListImportAttribute));
        }

        /// <summary>
        /// If the query fails the map stays empty, and every template cell then logs a not-found
        /// error.
        /// </summary>
        private void LoadRoomTemplates()
        {
            this.oRoomTemplateMap = new System.Collections.Generic.Dictionary<string, StandardRoom>();
            string cStatement = "SELECT * FROM standard_room s ORDER BY room_func_no";
            SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cStatement, (__Array) null, false);
            if (oQuery.Success)
            {
                while (!oQuery.EOF)
                {
                    StandardRoom oTemplate = new StandardRoom(oQuery, this.oProject);
                    oTemplate.EquipmentListTypeId = oQuery.FieldGetIntByName("equipment_list_type_id");
                    string cFunctionNumber = oTemplate.RoomFunctionNumber;
                    // Dictionary.Add throws if two standard_room rows share a function number.
                    this.oRoomTemplateMap.Add(cFunctionNumber, oTemplate);
                    oQuery.Skip(1);
                }
            }
            oQuery.Close();
        }

        /// <summary>
        /// One-argument codeblock for AScan: true when the element is a DynamicImportAttribute.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        private sealed class DynamicAttributeBlock : Codeblock
        {
            internal DynamicAttributeBlock() : base(1)
            {
            }

            private __Usual IsDynamicAttribute(__Usual o)
            {
                return VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(o), "DynamicImportAttribute");
            }

            public override __Usual Eval(params __Usual[] a)
            {
                return this.IsDynamicAttribute(Codeblock._BlockArg(a, 0));
            }
        }
    }
}
