using System;
using System.Collections.Generic;
using Vulcan;
using static VulcanRTFuncs.Functions;
using VulcanVOGUIClasses;
using Vo.Library;
using System.Windows.Forms;
using System.Linq;
using Vo.ProjectLibrary;
using Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix;
using Domain;
using Room = Torvoza.Galtenix.Classes.Room;
using Desktop.Common.Dialogs.Legacy;
using Languages;

/// <summary>
/// The RoomExcelUpdaterDialog inherits from ExcelUpdaterDialog.  This is the dialog the end uses to load room core
/// data from Excel.
/// </summary>
public class RoomExcelUpdaterDialog : ExcelUpdaterDialog, IVulcanDialog
{

    #region Instance Variables
    #region TRANSLATOR renraVo.RoomExcelUpdaterDialog
    private ImportAttribute? oFuncNoAttribute;
    public override EventHandler<int>? DialogClosingEvent 
    {
        get
        {
            EventHandler<int>? e = eDialogClosingEvent;
            return e;
        }
        set => eDialogClosingEvent = value;
    }

    private GUIElementLogical? oCheckForRoomsInDBNotInExcelGE;
    private int nFuncNoCol;
    private Dictionary<int, Room> oRoomHash;
    private Dictionary<string, StandardRoom> oRoomTemplateMap;
    private SimpleImportAttribute? oTemplateRdsAttribute;
    private IList<TemplateItemListImportAttribute>? oTemplateItemListAttributes;

    private GUIElementLogical? oOverwriteExistingRelation;
    private EventHandler<int>? eDialogClosingEvent;
    private bool lHasLimitedRoomRights;
    private bool lHasAtLeastLimitedEquipmentRights;
    private SimpleImportAttribute? oNoteAttribute;
    #endregion
    #endregion

    #region Instance Methods
		
    #region TRANSLATOR renraVo.RoomExcelUpdaterDialog
		
    #region TRANSLATOR renraVo.ExcelUpdaterDialog
    /// <summary>
    /// This procedure, called by the Excel import routine for every row in the excel file, checks to see if the contents
    /// of room_func_no is a valid room function number.  The procedure then checks to see if the room exists in the database,
    /// and if it does loads the room using the room function number passed via excel.
    /// </summary>
    /// <param name="aRowData">
    /// An array containing that data in every cell for this row in excel.
    /// </param>
    /// <param name="aAttributes">
    /// A dynamic array containing the attributes to be imported, and stored in the database.
    /// </param>
    /// <returns>
    /// An indication of whether or not the importing was successful.
    /// </returns>
    public override bool ImportRow(__Array aRowData, __Array aAttributes) 
    { 
        bool lUpdateRfp; 
        bool lDynamic; 
        RoomExcelUpdaterDialog SELF=this;
        bool importRowRetVal; 
        string cFuncNo=""; 
        oLogger.CurrentRowAffected=false; 
        // The function-number column is 1-based (set in BeforeImport, which rejects 0), while the
        // row array is 0-based, hence the minus one.
        cFuncNo= Library.Functions.FromDBToString(aRowData[nFuncNoCol-1]); 
        // Rows without a function number are skipped silently and still count as success, so blank
        // lines or trailing rows in the sheet do not abort the import.
        if (((bool)(Empty(cFuncNo)))) 
        { 
            importRowRetVal=true; 
            return importRowRetVal; 
        } 
        // The room is built empty (ID 0) and only becomes a real room through LoadFromFuncNo; an
        // unknown number is logged and the row is skipped without failing the whole import.
        Room oRoom=new Room(0,oProject,null,false); 
        if ((( !oRoom.LoadFromFuncNo(cFuncNo) ? 1 : 0)!=0)) 
        { 
            oLogger.LogErr(Language.GetLang("LANG_ROOMFUNCNONOTFOUND")+": "+cFuncNo); 
            importRowRetVal=true; 
            return importRowRetVal; 
        } 
        // Deactivated (marked) rooms are never updated; this is only a warning, and the import
        // continues.
        if (((bool)(oRoom.IsMarked))) 
        { 
            oLogger.LogWarning(cFuncNo+": "+Language.GetLang("LANG_ROOM_IS_DEACTIVATED")); 
            importRowRetVal=true; 
            return importRowRetVal; 
        } 
        // Requirement (RFP) field data is written only when at least one dynamic attribute is in
        // the attribute list, and the first one found triggers the save of the room below.
        if ((AScan((__Usual)aAttributes,(__Usual)(Codeblock)new DynamicImportAttributeBlock())!=0)) 
        { 
             lUpdateRfp=true; 
            lDynamic=true; 
        } 
        else 
        { 
             lUpdateRfp=false; 
             lDynamic=false; 
        } 
        if ((lUpdateRfp)) 
        { 
            // RFPType 0 means the room has no requirement data yet, so a room-specific one is
            // created before fields are written. Type 2 is a requirement set shared from a
            // standard room, which must not be edited through a single room, so the row is
            // rejected.
            if (((oRoom.RFPType)==(0))) 
            { 
                oRoom.CreateUniqueRFP( );
            } else
            { 
             if (((oRoom.RFPType)==(2))) 
             { 
                    oLogger.LogErr(String.Format(Language.GetLang("LANG_CAN_NOT_UPDATE_STANDARD_RFP_FROM_STANDARD_ROOM"),oRoom.FullName)); 
                    importRowRetVal=true; 
                    return importRowRetVal; 
             } 
            } 
        } 
        // The hash holds every room touched in this run. A second row with the same function
        // number is refused, so one room cannot be updated twice with conflicting values.
        // AfterImport also uses the hash to find rooms absent from the file.
        if ((oRoomHash.ContainsKey(oRoom.ID))) 
        { 
            oLogger.LogErr(cFuncNo+": "+Language.GetLang("LANG_ROOM_ALREADY_IMPORTED")); 
            importRowRetVal=true; 
            return importRowRetVal; 
        } 
        else 
        { 
            oRoomHash.Add(oRoom.ID,oRoom); 
        } 
        int nAttributeCount; 
        nAttributeCount=(int) (ALen(aAttributes)); 
        if ((lUpdateRfp)) 
        { 
            // The field data manager collects the dynamic field values for this room and writes
            // them in one go after the attribute loop.
            oFieldDataManager.Item=oRoom; 
        } 
        for (int lCol=1; lCol <= nAttributeCount; lCol++) 
        { 
            ImportAttribute oImportAttribute=(ImportAttribute)__Usual.ToObject(aAttributes[lCol-1]); 
            if ((SELF.SkipImportAttribute(oImportAttribute))) 
            { 
                continue; 
            } 
            // Before the first dynamic attribute the room is saved once, because dynamic fields
            // are stored against the persisted room. The flag is then cleared so later dynamic
            // columns do not save again.
            if ((lDynamic && IsInstanceOf(oImportAttribute,"DYNAMICIMPORTATTRIBUTE"))) 
            { 
                lDynamic=false; 
                if (((bool)(!oRoom.Save()))) 
                { 
                    oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM")); 
                    // Unlike the skip cases above, a failed save or attribute import returns false
                    // and stops the import.
                    importRowRetVal=false; 
                    return importRowRetVal; 
                } 
            } 
            if (((bool)(!oImportAttribute.ImportData(oRoom,aRowData)))) 
            { 
                oLogger.LogErrCol(oImportAttribute,Language.GetLang("LANG_ERROR_WHEN_IMPORTING_ATTRIBUTE")); 
                importRowRetVal=false; 
                return importRowRetVal; 
            } 
        } 
        SaveResult rfpSaveResult; 
        if ((lUpdateRfp)) 
        { 
            rfpSaveResult=oFieldDataManager.SaveOptimized( );
                // Success means the field data was written and nothing changed. SuccessOptional
                // means values did change, so the row counts as affected even if the room's own
                // columns did not.
                if (((rfpSaveResult)==(SaveResult.Success))) 
            { 
            } 
                else if (((rfpSaveResult)==(SaveResult.SuccessOptional))) 
            { 
                oLogger.CurrentRowAffected=true; 
            } 
            else 
            { 
                oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD")); 
                importRowRetVal=false; 
                return importRowRetVal; 
            } 
        } 
        bool rowAffected; 
        // Each row adds at most one to the affected-row count, either through a changed room or
        // through changed field data.
        if ((oRoom.HasChanged)) 
        { 
            if (((bool)(!oRoom.Save()))) 
            { 
                oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM")); 
                importRowRetVal=false; 
                return importRowRetVal; 
            } 
            oLogger.IncreaseAffectedRows(1); 
             rowAffected=true; 
        } 
        else 
        { 
            if (((oLogger.CurrentRowAffected))) 
            { 
                oLogger.IncreaseAffectedRows(1); 
                 rowAffected=true; 
            } 
            else 
            { 
                 rowAffected=false; 
            } 
        } 
        // Template links are applied after the room and its fields are saved, and they count only
        // when nothing else on the row did. The counter therefore never goes up twice for one row.
        bool additionalRowAffected=false; 
        if (((bool)(oTemplateRdsAttribute.IncludeInImport))) 
        { 
             additionalRowAffected=SELF.CheckTemplateRdsAttribute(oRoom,aRowData,oLogger);
        } 
        if (((bool)(lHasAtLeastLimitedEquipmentRights))) 
        { 
             bool templateItemRowAffected=SELF.CheckTemplateItemListAttributes(oRoom,aRowData,oLogger);
             // Both checks always run; the result is an OR, not a short-circuit that skips item
             // lists.
             additionalRowAffected=additionalRowAffected || templateItemRowAffected ? true : false;
        } 
        if (((bool)(!rowAffected) && additionalRowAffected)) 
        { 
            oLogger.IncreaseAffectedRows(1); 
        } 
        importRowRetVal=true; 
        return importRowRetVal; 
    } 
    /// <summary>
    /// This method performs the work after the import has been done. It overrides the parent after import method, and 
    /// creates an optional query to check rooms in db, not in excel. 
    /// It also updates any field data, where overwrite existing values is true.
    /// </summary>
    /// <param name="a">
    /// Empty input parameter to the method
    /// </param>
    /// <returns>
    /// A boolean indicating success
    /// </returns>
    public override bool AfterImport(params __Usual[] a) 
    { 
        bool afterImportRetVal; 
        SQLQuery oSQL; 
        bool lSuccess=true; 
        bool lFirstFailure; 
        int nID; 
        string cFailed=""; 
        // Optional report that lists every active room of the project that no row in the file
        // matched. The header message is written only once, before the first missing room.
        if (((bool)(oCheckForRoomsInDBNotInExcelGE.Value))) 
        { 
            oSQL=new SQLQuery(oProject.Connection,"SELECT r.id, r.room_func_no, r.name || COALESCE(', '|| r.description, '') as fullname FROM room r JOIN room_function_structure f ON (f.id=r.level) WHERE deleted IS FALSE AND f.project_id=? ORDER BY room_func_no",new __Array(new __Usual[]{oProject.Number}), false);
            lFirstFailure=true; 
            // If the query fails, AfterImport returns false before base.AfterImport runs, and the
            // field inheritance step below is skipped.
            if (((bool)(!oSQL.Success))) 
            { 
                oSQL.Close();
                afterImportRetVal=false; 
                return afterImportRetVal; 
            } 
            while ((( !oSQL.EOF ? 1 : 0)!=0)) 
            { 
                nID=(int) (oSQL.FieldGetByName("id"));
                if (((bool)(!oRoomHash.ContainsKey(nID)))) 
                { 
                    cFailed=Library.Functions.FromDBToString(oSQL.FieldGetByName("room_func_no"))+" - "+Library.Functions.FromDBToString(oSQL.FieldGetByName("fullname"));
                    if (((bool)(lFirstFailure))) 
                    { 
                        oLogger.LogErrNoRow("\r\n"+Language.GetLang("LANG_CHECK_ROOMS_IN_DB_NOT_IN_EXCEL_ERROR_MSG")+"\r\n"+cFailed);
                        lFirstFailure=false; 
                    } 
                    else 
                    { 
                        oLogger.LogErrNoRow(cFailed);
                    } 
                } 
                oSQL.Skip(1);
            } 
            oSQL.Close();
        } 
        if (((bool)(oLogger.AffectedRows>0 && IncludeDynamicAttributeInImport( )))) 
        { 
            // For every boolean field f1 that some field f2 names in its disabled_by array (1 =
            // field, 2 = group element, 3 = group), a true value is added for each room that has
            // data for f2 and none yet for f1. NOT EXISTS keeps the statement repeatable without
            // creating duplicates.
            string cSQL="INSERT INTO rfp_data_room(flag_no, group_no, group_element_no, field_no, logical_data, room) "+"SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room "+"FROM rfp_field f1, rfp_field f2, rfp_data_room d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no "+"AND trim(f2.disabled_by[3])=f1.group_no "+"and trim(f2.disabled_by[2]) = f1.group_element_no " // disabled_by is an array
            +"and trim(f2.disabled_by[1]) = f1.field_no " // disabled_by is an array
            +"AND d2.flag_no=f2.flag_no "+"and d2.group_no=f2.group_no "+"AND d2.group_element_no=f2.group_element_no "+"AND d2.field_no=f2.field_no "+"AND NOT EXISTS (select * from rfp_data_room d1 WHERE d1.flag_no=f1.flag_no "+"and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no "+"AND d1.room=d2.room)";
            oSQL=new SQLQuery(oProject.Connection,cSQL,null);
            lSuccess=oSQL.Success;
            oSQL.Close();
        } 
        // base.AfterImport runs even when the SQL failed; the result is true only if both succeed.
        afterImportRetVal=base.AfterImport()?(lSuccess):false; 
        return afterImportRetVal; 
    } 
    /// <summary>
    /// This method controls keyboard focus. When a user interacts with a wizard dialog via the mouse, then focus is 
    /// normally managed automatically by VO. However, when a wizard dialog is controlled by button clicks in the 
    /// parent dialog, then VO loses track and we need to restore focus manually.
    /// </summary>
    public override void Focus( ) 
    { 
        SetFocus();
} 
    /// <summary>
    /// This constructor simply calls the base class constructor with the owner and the project.
    /// </summary>
    /// <param name="oOwner">
    /// One of our main windows that has been passed in.
    /// </param>
    /// <param name="oProject">
    /// Primary object that the currently loaded database represents.
    /// </param>
    public RoomExcelUpdaterDialog(IntPtr oOwner,Project oProject):base(oOwner,oProject,true)
    { 
        Caption=Language.GetLang("LANG_IMPORT_ROOMCORE"); 
        cNumberOfRowsAffected=Language.GetLang("LANG_ROOMWASUPDATED"); 
} 
    /// <summary>
    /// This method returns the handle of the dialog box and is used in IVulcanDialog implementations.
    /// </summary>
    /// <returns>
    /// IntPtr Dialog box handle
    /// </returns>
    public unsafe override IntPtr GetHandle( )
    {
        return (IntPtr)Handle();
    } 
    /// <summary>
    /// This method returns the caption of the dialog box and is used in IVulcanDialog implementations.
    /// </summary>
    public override string GetCaption( )
    {
        return (string)Caption;
    } 
    /// <summary>
    /// This procedure overrides the EndDialog method to reload the main dialog via an event when closing
    /// </summary>
    /// <param name="a">
    /// nResult Vulcan Usual with result value
    /// </param>
    /// <returns>
    /// Usual
    /// </returns>
    public override __Usual EndDialog(params __Usual[] a) 
    { 
        __Usual uResult=default(__Usual); 
        if (a!=null && a.Length>0) 
        { 
            uResult=a[0]; 
        } 
        // Without an argument, uResult stays default, and that value is cast to the int passed to
        // the closing event.
        int nResult=(int)uResult; 
        if (((bool)(eDialogClosingEvent != null))) 
        { 
            eDialogClosingEvent(this,nResult);
        } 
        return base.EndDialog(uResult);
    } 
    #endregion
    /// <summary>
    /// This method contains all logic that is executed before import starts.
    /// </summary>
    /// <param name="a">
    /// dummy data
    /// </param>
    /// <returns>
    /// A boolean indicating success.
    /// </returns>
    public override bool BeforeImport(params __Usual[] a) 
    { 
        bool beforeImportRetVal; 
        oRoomHash=new Dictionary<int, Room>();
        // A 0 column means the mandatory function-number column was not mapped, and the import is
        // refused before any row is read.
        nFuncNoCol=oFuncNoAttribute.DataColInRow;
        beforeImportRetVal=nFuncNoCol>0; 
        return beforeImportRetVal;
} 
    /// <summary>
    /// This method defines what the excel file should look like.
    /// It will define all the attributes to be imported.
    /// </summary>
    /// <param name="a">
    /// Empty param list
    /// </param>
    /// <returns>
    /// An array containing the custom attributes
    /// </returns>
    public override __Array BuildImportAttributes(params __Usual[] a) 
    { 
        __Array buildImportAttributesRetVal; 
        __Array paAttribs; 
        RoomManager oRoomManager=(RoomManager)oProject.RoomManager; 
        paAttribs=oRoomManager.ImportAttribs();
        // Users with limited room rights may import only the note column. All other room
        // attributes are removed, and the loop stops at the first NOTE attribute found.
        lHasLimitedRoomRights=( oProject.User.RoomRights)==(PermissionLevel.Limited); 
        // The comparison is <=, so levels numerically at or below Limited all count as having at
        // least limited equipment rights; this relies on the enum ordering.
        lHasAtLeastLimitedEquipmentRights=( (int) (oProject.User.EquipmentRights))<=( (int) (PermissionLevel.Limited)); 
        if (((bool)(lHasLimitedRoomRights))) 
        { 
             int lCount;
             __Array paNewTableAttributes=new __Array(new __Usual[] {}); 
            for (lCount=1;lCount <= (int)(ALen(paAttribs)); lCount++){
                if (((bool)(IsInstanceOfUsual(paAttribs[lCount-1],"SIMPLEIMPORTATTRIBUTE")))) 
                { 
                     SimpleImportAttribute oAttrib=(SimpleImportAttribute)__Usual.ToObject(paAttribs[lCount-1]);
                    if ((oAttrib.AssignSymbol==new __Symbol("NOTE"))) 
                    { 
                        oNoteAttribute=oAttrib; 
                        AAdd(paNewTableAttributes,__Usual.op_Implicit(oAttrib)); 
                        break ; 
                     } 
                } 
            } 
            paAttribs=paNewTableAttributes; 
        } 
         // This column does not map to a room property through its symbol.
         // CheckTemplateRdsAttribute reads its cell directly and links the room to a requirement
         // template.
         SimpleImportAttribute oRdsAttribute=new SimpleImportAttribute(Language.GetLang("LANG_RFP_STATUS"),new __Symbol("FOO"),"C",oProject);
        oRdsAttribute.IsMandatory=false; 
        AAdd(paAttribs,__Usual.op_Implicit(oRdsAttribute)); 
        oTemplateRdsAttribute=oRdsAttribute; 
        if (((bool)(lHasAtLeastLimitedEquipmentRights))) 
        { 
             IList<EquipmentListType> oEquipmentListTypes=oProject.RoomPreferencesManager.EquipmentListTypes;
            oTemplateItemListAttributes=new List<TemplateItemListImportAttribute>(oEquipmentListTypes.Count);
            // One template column per equipment list type, so each list type can be linked to its
            // own template on the same row.
            foreach (EquipmentListType oListType in oEquipmentListTypes)
            {
                 TemplateItemListImportAttribute oItemListAttribute=new TemplateItemListImportAttribute(Language.GetLang("LANG_EQUIPMENT_STATUS")+" - "+oListType.Name,new __Symbol("FOO"),"C",oProject,oListType);
                oItemListAttribute.IsMandatory=false; 
                AAdd(paAttribs,__Usual.op_Implicit(oItemListAttribute)); 
                oTemplateItemListAttributes.Add(oItemListAttribute);
            } 
        } 
        oWindowCache=oProject.RFPWindowCache; 
        oFieldDataManager=new RFPFieldDataManager(oProject); 
        cDynDataName=Language.GetLang("LANG_RFP"); 
        // The custom function-number attribute comes first, ahead of the room manager's
        // attributes.
        buildImportAttributesRetVal=Library.Functions.ArrayMerge(aCustomAttributes,paAttribs); 
        return buildImportAttributesRetVal;
} 
    /// <summary>
    /// This method initializes the attributes.
    /// </summary>
    /// <param name="a">
    /// dummy parameters.
    /// </param>
    protected override void InitializeAttributes(params __Usual[] a) 
    { 
        oFuncNoAttribute=new CustomImportAttribute(Language.GetLang("LANG_ROOM_FUNC_NO"),oProject);
        oFuncNoAttribute.IsMandatory=true; 
        aCustomAttributes=new __Array(new __Usual[] { __Usual.op_Implicit(oFuncNoAttribute) });
} 
    #region Dialog
    public override void AddExtraSettings(DynamicGUIDrawer oDrawer) 
    { 
        oCheckForRoomsInDBNotInExcelGE=new GUIElementLogical();
        oDrawer.Add(Language.GetLang("LANG_CHECK_ROOMS_IN_DB_NOT_IN_EXCEL"),oCheckForRoomsInDBNotInExcelGE);
        oOverwriteExistingRelation=new GUIElementLogical(false);
        oDrawer.Add(Language.GetLang("LANG_OVERWRITE_EXISTING_TEMPLATE_RELATION"),oOverwriteExistingRelation);
    } 
    #endregion


    /// <summary>
    /// This method publishes a notification that the room core data has changed
    /// </summary>
    /// <param name="lCommitted"></param>
    public override void NotifyImportDone(bool lCommitted)
    {
        Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(new RoomCoreChanged());
    }
    public override bool _ValidateImportAttributes(__Array aAttribs) 
    { 
        RoomExcelUpdaterDialog SELF=this;
        bool _ValidateImportAttributesRetVal; 
        bool lValid=base._ValidateImportAttributes(aAttribs); 
        // Templates are reloaded on every validation, so the lookup reflects the current standard
        // rooms before rows are processed.
        SELF.LoadRoomTemplates();
        _ValidateImportAttributesRetVal=lValid; 
        return _ValidateImportAttributesRetVal; 
    } 
    private bool CheckTemplateItemListAttribute(TemplateItemListImportAttribute oAttribute,Room oRoom,__Array aRowData,MsgLoggerShowsMessagesBase oLogger) 
    { 
        bool checkTemplateItemListAttributeRetVal; 
        string cTemplateFuncNo=""; 
        cTemplateFuncNo=Library.Functions.FromExcelToString(aRowData[oAttribute.DataColInRow-1]);
        if (((bool)(Empty(cTemplateFuncNo)))) 
        { 
            checkTemplateItemListAttributeRetVal=false; 
            return checkTemplateItemListAttributeRetVal; 
        } 
        if ((( !oRoomTemplateMap.ContainsKey(cTemplateFuncNo) ? 1 : 0)!=0)) 
        { 
            oLogger.LogErrCol(oAttribute,String.Format(Language.GetLang("LANG_COULD_NOT_FIND_ROOM_TEMPLATE_OR_ITEM_LIST_TEMPLATE"),cTemplateFuncNo)); 
            checkTemplateItemListAttributeRetVal=false; 
            return checkTemplateItemListAttributeRetVal; 
        } 
        StandardRoom oTemplate=oRoomTemplateMap[cTemplateFuncNo]; 
        // A template with an empty TemplateType is a plain standard room and is accepted for any
        // list type. Typed templates must be equipment templates of the matching list type.
        if ((!Empty(oTemplate.TemplateType))) 
        { 
            if (((bool)(!oTemplate.IsEquipmentTemplate))) 
            { 
                oLogger.LogErrCol(oAttribute,String.Format(Language.GetLang("LANG_TEMPLATE_IS_NOT_ITEM_LIST_TEMPLATE"),oTemplate.RoomFunctionNumber)); 
                checkTemplateItemListAttributeRetVal=false; 
                return checkTemplateItemListAttributeRetVal; 
            } 
            if (((oAttribute.EquipmentListType.Id != oTemplate.EquipmentListTypeId))) 
            { 
                oLogger.LogErrCol(oAttribute,String.Format(Language.GetLang("LANG_ITEM_LIST_TEMPLATE_HAS_WRONG_ITEM_LIST_TYPE"),oTemplate.RoomFunctionNumber,oAttribute.EquipmentListType.Name)); 
                checkTemplateItemListAttributeRetVal=false; 
                return checkTemplateItemListAttributeRetVal; 
            } 
        } 
        // If the room already has this list, it is linked to the same template, nothing changes,
        // and false is returned, so the row does not count as affected. A different link is
        // replaced only when overwrite is ticked; otherwise an error is logged and the existing
        // list is kept.
        if (((oRoom.EquipmentTypeFor(oAttribute.EquipmentListType))>0)) 
        { 
            if (((oRoom.EquipmentStandardRoomFor(oAttribute.EquipmentListType))==oTemplate.ID)) 
            { 
                checkTemplateItemListAttributeRetVal=false; 
                return checkTemplateItemListAttributeRetVal; 
            } 
            if (((bool)(oOverwriteExistingRelation.Value))) 
            { 
                oRoom.DeleteEquipment(oAttribute.EquipmentListType);
            } 
            else 
            { 
                oLogger.LogErrCol(oAttribute,String.Format(Language.GetLang("LANG_ROOM_HAS_ITEM_LIST"),oRoom.RoomFunctionNumber,oAttribute.EquipmentListType.Name)); 
                checkTemplateItemListAttributeRetVal=false; 
                return checkTemplateItemListAttributeRetVal; 
            } 
        } 
        oRoom.CreateStandardEquipment(oTemplate.ID,oAttribute.EquipmentListType);
        checkTemplateItemListAttributeRetVal=true; 
        return checkTemplateItemListAttributeRetVal;
} 
    /// <summary>
    /// The function number column is the row's key, and the template columns are applied after the
    /// attribute loop by CheckTemplateRdsAttribute/CheckTemplateItemListAttributes.
    /// </summary>
    private bool SkipImportAttribute(ImportAttribute oAttribute)
    {
        return oAttribute == oFuncNoAttribute || oAttribute == oTemplateRdsAttribute ||
            (oTemplateItemListAttributes != null && oTemplateItemListAttributes.Contains(oAttribute as TemplateItemListImportAttribute));
    }
    private bool CheckTemplateItemListAttributes(Room oRoom,__Array aRowData,MsgLoggerShowsMessagesBase oLogger) 
    { 
        RoomExcelUpdaterDialog SELF=this;
        bool checkTemplateItemListAttributesRetVal=false;
        foreach (var templateItemList in oTemplateItemListAttributes)
        { 
            if (((bool)(templateItemList.IncludeInImport))) 
            { 
                bool lRowAffected=SELF.CheckTemplateItemListAttribute(templateItemList,oRoom,aRowData,oLogger);
                checkTemplateItemListAttributesRetVal=(bool)(checkTemplateItemListAttributesRetVal) || lRowAffected ? true : false; 
            } 
        } 
        checkTemplateItemListAttributesRetVal=(checkTemplateItemListAttributesRetVal); 
        return checkTemplateItemListAttributesRetVal; 
    } 
    private bool CheckTemplateRdsAttribute(Room oRoom,__Array aRowData,MsgLoggerShowsMessagesBase oLogger) 
    { 
        bool checkTemplateRdsAttributeRetVal; 
        string cTemplateFuncNo=""; 
        cTemplateFuncNo=Library.Functions.FromExcelToString(aRowData[oTemplateRdsAttribute.DataColInRow-1]);
        if (((bool)(Empty(cTemplateFuncNo)))) 
        { 
            checkTemplateRdsAttributeRetVal=false; 
            return checkTemplateRdsAttributeRetVal; 
        } 
        if ((( !oRoomTemplateMap.ContainsKey(cTemplateFuncNo) ? 1 : 0)!=0)) 
        { 
            oLogger.LogErrCol(oTemplateRdsAttribute,String.Format(Language.GetLang("LANG_COULD_NOT_FIND_ROOM_TEMPLATE_OR_RDS_TEMPLATE"),cTemplateFuncNo)); 
            checkTemplateRdsAttributeRetVal=false; 
            return checkTemplateRdsAttributeRetVal; 
        } 
        StandardRoom oTemplate=oRoomTemplateMap[cTemplateFuncNo]; 
        if ((!Empty(oTemplate.TemplateType) && !oTemplate.IsRdsTemplate)) 
        { 
            oLogger.LogErrCol(oTemplateRdsAttribute,String.Format(Language.GetLang("LANG_TEMPLATE_IS_NOT_RDS_TEMPLATE"),oTemplate.RoomFunctionNumber)); 
            checkTemplateRdsAttributeRetVal=false; 
            return checkTemplateRdsAttributeRetVal; 
        } 
        // The same rules as for item lists apply. The same template means no change. A different
        // existing requirement set is deleted only when overwrite is enabled.
        if (((oRoom.RFPType)>0)) 
        { 
            if (((oRoom.RFPStandardRoom)==oTemplate.ID)) 
            { 
                checkTemplateRdsAttributeRetVal=false; 
                return checkTemplateRdsAttributeRetVal; 
            } 
            if (((bool)(oOverwriteExistingRelation.Value))) 
            { 
                oRoom.DeleteRFP( );
            } 
            else 
            { 
                oLogger.LogErrCol(oTemplateRdsAttribute,String.Format(Language.GetLang("LANG_ROOM_HAS_RDS"),oRoom.RoomFunctionNumber)); 
                checkTemplateRdsAttributeRetVal=false; 
                return checkTemplateRdsAttributeRetVal; 
            } 
        } 
        oRoom.CreateStandardRFP(oTemplate.ID);
        checkTemplateRdsAttributeRetVal=true; 
        return checkTemplateRdsAttributeRetVal;
} 
    private void LoadRoomTemplates( ) 
    { 
        string cSQL=""; 
        oRoomTemplateMap=new Dictionary<string, StandardRoom>();
        cSQL="SELECT * FROM standard_room s ORDER BY room_func_no";
        SQLQuery query=new SQLQuery(oProject.Connection,cSQL,null,false);
        if (((bool)(!query.Success))) 
        { 
            query.Close();
            return ; 
        } 
        while ((( !query.EOF ? 1 : 0)!=0)) 
        { 
        StandardRoom oTemplate=new StandardRoom(query,oProject);
            oTemplate.EquipmentListTypeId=query.FieldGetIntByName("equipment_list_type_id");
            string cTemplateFuncNo=oTemplate.RoomFunctionNumber;
            // Templates without a function number cannot be referenced from the sheet and are left
            // out. A duplicate function number would make Add throw.
            if (((bool)(!Empty(cTemplateFuncNo)))) 
            { 
                oRoomTemplateMap.Add(cTemplateFuncNo,oTemplate);
            } 
            query.Skip(1);
        } 
        query.Close();
} 
    #endregion
    #endregion

    /// <summary>
    /// Code block that tells whether an import attribute is a dynamic import attribute.
    /// </summary>
    private sealed class DynamicImportAttributeBlock : Codeblock
    {
        internal DynamicImportAttributeBlock() : base(1)
        {
        }
        public override __Usual Eval(params __Usual[] a)
        {
            return IsInstanceOf(__Usual.ToObject(_BlockArg(a,0)),"DynamicImportAttribute");
        }
    }

}
