/*
 * Updates consignation delivery equipment and linked individual and item records from a
 * spreadsheet, matching each row to equipment by the individual's ID or its number. The user picks
 * the identification option in a combo box added by AddExtraSettings. _ValidateImportAttributes
 * confirms that choice and fills two lookup tables: the status codes from the database, and the
 * equipment keyed by the chosen identifier. The import attributes come from BuildImportAttributes.
 * ImportRow then uses those lookups for each row and saves the equipment, its individual and its
 * item. The chosen option is kept in cSelectedIndividualIdOption, and the mandatory flags of the
 * two identifier columns follow it.
 */
using Desktop.Common.Dialogs.Legacy;
using Infrastructure.Preferences;
using Languages;
using Library;
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ConsignationExcelUpdaterDialog : ExcelUpdaterDialog, IVulcanDialog
{
    /// <summary>
    /// Localized labels that also serve as option values: the combo items, the selected option and
    /// these fields are compared as plain strings.
    /// </summary>
    private string OPTION_INDIVIDUAL_ID = Languages.Language.GetLang("LANG_INDIVID_ID");

    private string OPTION_INDIVIDUAL_NO = Languages.Language.GetLang("LANG_INDIVID_NO");

    private GUIElementComboBox oIndividualIdOptions;

    private SimpleImportAttribute oIndividualIdAttribute;

    private SimpleImportAttribute oIndividualNumberAttribute;

    private SimpleImportAttribute oBarcodeAttribute;

    private SimpleImportAttribute oRegistrationNumberAttribute;

    private SimpleImportAttribute oSerialNumberAttribute;

    private SimpleImportAttribute oCommentAttribute;

    private SimpleImportAttribute oDeliveredQuantityAttribute;

    private SimpleImportAttribute oStatusAttribute;

    private SimpleImportAttribute oArticleNameAttribute;

    private SimpleImportAttribute oFabricateAttribute;

    private SimpleImportAttribute oModelNameAttribute;

    /// <summary>
    /// Maps a lower-cased status to the spelling stored in the database, so sheet values match
    /// without regard to case.
    /// </summary>
    private Dictionary<string, string> oDeliveryEquipmentStatusCodes;

    /// <summary>
    /// Equipment keyed by the chosen identifier; only the first equipment found for a key is kept
    /// here.
    /// </summary>
    private Dictionary<string, ConsignationOrderEquipment> oAllDeliveryEquipment;

    /// <summary>
    /// Keys that appeared more than once while loading; ImportRow refuses rows with these keys,
    /// because it cannot tell which equipment is meant.
    /// </summary>
    private Dictionary<string, ConsignationOrderEquipment> oDuplicateDeliveryEquipment;

    private EventHandler<int> eDialogClosingEvent;

    /// <summary>
    /// Empty until AddExtraSettings or a combo selection sets it; ImportRow logs an error for any
    /// value other than the two options.
    /// </summary>
    private string cSelectedIndividualIdOption = "";

    public override EventHandler<int> DialogClosingEvent
    {
        get
        {
            return eDialogClosingEvent;
        }
        set
        {
            eDialogClosingEvent = value;
        }
    }

    public ConsignationExcelUpdaterDialog(IntPtr oOwner, Project oProject) : base(oOwner, oProject, true)
    {
        lEnableMatchedFields = true;
        Caption = Languages.Language.GetLang("LANG_UPDATE_ORDER_AND_INDIVIDUALS_FROM_EXCEL");
        cNumberOfRowsAffected = Languages.Language.GetLang("LANG_INDIVIDUALS_WERE_UPDATED1");
        // With the initial empty option, neither identifier attribute is flagged as mandatory.
        this.SelectedIndividualIdOptionChanged(cSelectedIndividualIdOption);
    }

    public unsafe override IntPtr GetHandle()
    {
        return (IntPtr)Handle();
    }

    public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
    {
        // Individual ID is the default choice, and it matches the combo's DefaultVal below.
        cSelectedIndividualIdOption = OPTION_INDIVIDUAL_ID;
        __Array aIdOptions = new __Array();
        // Each combo entry is a two-element array whose parts are both the option label, so the
        // selected item is the same string as the OPTION_ fields.
        VulcanRTFuncs.Functions.AAdd(aIdOptions, new __Array(new __Usual[] { OPTION_INDIVIDUAL_ID, OPTION_INDIVIDUAL_ID }));
        VulcanRTFuncs.Functions.AAdd(aIdOptions, new __Array(new __Usual[] { OPTION_INDIVIDUAL_NO, OPTION_INDIVIDUAL_NO }));
        oIndividualIdOptions = new GUIElementComboBox(new __Usual[]
        {
            aIdOptions,
            4,
            new Dimension(new __Usual[] { 210, 20 }),
            "",
            false
        });
        oIndividualIdOptions.DefaultVal = cSelectedIndividualIdOption;
        oDrawer.Add(new __Usual[]
        {
            Languages.Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_INDIVIDUAL"),
            __Usual.op_Implicit(oIndividualIdOptions)
        });
    }

    /// <summary>
    /// Finds the equipment for one sheet row, writes each mapped column to the record that owns the
    /// field, and saves all three records. Rows with an empty, duplicate or unknown key are logged
    /// and skipped, but still return true. Attribute or save failures return false.
    /// </summary>
    public override bool ImportRow(__Array aRowData, __Array aAttributes)
    {
        ((MsgLoggerBase)oLogger).CurrentRowAffected = false;
        string cIndividualKey = "";
        if (cSelectedIndividualIdOption == OPTION_INDIVIDUAL_ID)
        {
            // DataColInRow is 1-based and __GetElement is 0-based, hence the minus one; for
            // example, column 3 reads element 2.
            cIndividualKey = Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oIndividualIdAttribute).DataColInRow - 1));
        }
        else if (cSelectedIndividualIdOption == OPTION_INDIVIDUAL_NO)
        {
            cIndividualKey = Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oIndividualNumberAttribute).DataColInRow - 1));
        }
        else
        {
            ((MsgLoggerBase)oLogger).LogErr("Invalid individual id option type provided: '" + cSelectedIndividualIdOption + "'");
            return false;
        }
        // A row with no key is ignored. The warning is only logged when other cells hold data, so
        // blank rows stay silent.
        if (VulcanRTFuncs.Functions.Empty(cIndividualKey))
        {
            if (!this.IsEmptyRow(aRowData))
            {
                ((MsgLoggerBase)oLogger).LogWarning(Languages.Language.GetLang("LANG_DELIVERY_EQUIPMENT_HAS_NO_INDIVIDUAL"));
            }
            return true;
        }
        if (oDuplicateDeliveryEquipment.ContainsKey(cIndividualKey))
        {
            ((MsgLoggerBase)oLogger).LogErr(string.Format(Languages.Language.GetLang("LANG_MORE_THAN_ONE_INDIVIDUAL_HAS"), cSelectedIndividualIdOption, cIndividualKey));
            return true;
        }
        ConsignationOrderEquipment consignationOrderEquipment = null;
        if (oAllDeliveryEquipment.ContainsKey(cIndividualKey))
        {
            consignationOrderEquipment = oAllDeliveryEquipment[cIndividualKey];
        }
        else
        {
            ((MsgLoggerBase)oLogger).LogErr(string.Format(Languages.Language.GetLang("LANG_COULD_NOT_FIND_AN_INDIVIDUAL_WITH"), cSelectedIndividualIdOption, cIndividualKey));
            return true;
        }
        int nAttributes = (int)VulcanRTFuncs.Functions.ALen(aAttributes);
        for (int i = 1; i <= nAttributes; i = checked(i + 1))
        {
            ImportAttribute importAttribute = (ImportAttribute)__Usual.ToObject(aAttributes.__GetElement(i - 1));
            // The identifier columns are only used for lookup and are never written back.
            if (this.SkipImportAttribute(importAttribute))
            {
                continue;
            }
            // Barcode, registration number and serial number are fields of the individual.
            if (importAttribute == oBarcodeAttribute || importAttribute == oRegistrationNumberAttribute || importAttribute == oSerialNumberAttribute)
            {
                if (!importAttribute.ImportData(consignationOrderEquipment.Individ, aRowData))
                {
                    ((MsgLoggerBase)oLogger).LogErr(string.Format(Languages.Language.GetLang("LANG_COULD_NOT_UPDATE_ATTRIBUTE_FOR_INDIVIDUAL"), importAttribute.Name, cIndividualKey));
                    return false;
                }
            }
            else if (importAttribute == oCommentAttribute)
            {
                if (!importAttribute.ImportData(consignationOrderEquipment, aRowData))
                {
                    ((MsgLoggerBase)oLogger).LogErr(string.Format(Languages.Language.GetLang("LANG_COULD_NOT_UPDATE_ATTRIBUTE_FOR_INDIVIDUAL"), importAttribute.Name, cIndividualKey));
                    return false;
                }
            }
            else if (importAttribute == oStatusAttribute)
            {
                __Usual val = aRowData.__GetElement(importAttribute.DataColInRow - 1);
                string cStatus;
                if (VulcanRTFuncs.Functions.IsNil(val) || VulcanRTFuncs.Functions.Empty(val))
                {
                    cStatus = string.Empty;
                }
                else
                {
                    cStatus = VulcanRTFuncs.Functions.AsString(val);
                }
                if (!VulcanRTFuncs.Functions.Empty(cStatus))
                {
                    string cStatusKey = cStatus.ToLower();
                    if (!oDeliveryEquipmentStatusCodes.ContainsKey(cStatusKey))
                    {
                        ((MsgLoggerBase)oLogger).LogErr(string.Format(Languages.Language.GetLang("LANG_INVALID_STATUS_FOR_INDIVIDUAL"), cStatus));
                        return false;
                    }
                    // Replaces the cell with the stored spelling before the import; for example,
                    // "IN STOCK" becomes whatever casing the status table holds for "in stock".
                    aRowData.__SetElement(oDeliveryEquipmentStatusCodes[cStatusKey], importAttribute.DataColInRow - 1);
                    if (!importAttribute.ImportData(consignationOrderEquipment, aRowData))
                    {
                        ((MsgLoggerBase)oLogger).LogErr(string.Format(Languages.Language.GetLang("LANG_COULD_NOT_UPDATE_ATTRIBUTE_FOR_INDIVIDUAL"), importAttribute.Name, cIndividualKey));
                        return false;
                    }
                    // Setting any valid status also marks the equipment as received.
                    consignationOrderEquipment.Received = true;
                }
            }
            else if (importAttribute == oArticleNameAttribute || importAttribute == oFabricateAttribute || importAttribute == oModelNameAttribute)
            {
                if (!importAttribute.ImportData(consignationOrderEquipment.Item, aRowData))
                {
                    ((MsgLoggerBase)oLogger).LogErr(string.Format(Languages.Language.GetLang("LANG_COULD_NOT_UPDATE_ATTRIBUTE_FOR_INDIVIDUAL"), importAttribute.Name, cIndividualKey));
                    return false;
                }
            }
        }
        bool result;
        // The change flags are read before saving, so the updated-row count reflects this row's
        // edits.
        bool lChanged = consignationOrderEquipment.HasChanged || consignationOrderEquipment.Individ.HasChanged || consignationOrderEquipment.Item.HasChanged;
        // The saves run in order: equipment, then individual, then item. A failure stops the later
        // saves, and this method does not undo the earlier ones.
        if (!consignationOrderEquipment.Save())
        {
            ((MsgLoggerBase)oLogger).LogErr(Languages.Language.GetLang("LANG_ERROR_SAVING_INDIVIDUAL"));
            result = false;
        }
        else if (!consignationOrderEquipment.Individ.Save())
        {
            ((MsgLoggerBase)oLogger).LogErr(Languages.Language.GetLang("LANG_ERROR_SAVING_INDIVIDUAL"));
            result = false;
        }
        else if (!consignationOrderEquipment.Item.Save())
        {
            ((MsgLoggerBase)oLogger).LogErr(Languages.Language.GetLang("LANG_ERROR_SAVING_INDIVIDUAL"));
            result = false;
        }
        else
        {
            if (lChanged)
            {
                ((ImportAndUpdateMsgLogger)oLogger).IncreaseImportedRows(1);
            }
            result = true;
        }
        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public override bool AfterImport(params __Usual[] a)
    {
        return base.AfterImport();
    }

    /// <summary>
    /// Returns true only for the individual ID and individual number attributes.
    /// </summary>
    private bool SkipImportAttribute(ImportAttribute oAttribute)
    {
        bool result;
        if (oAttribute == oIndividualIdAttribute || oAttribute == oIndividualNumberAttribute)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    public override void Focus()
    {
        SetFocus();
    }

    /// <summary>
    /// Loads all consignation equipment with a default filter and indexes it by the chosen
    /// identifier, either the individual's ID as a string or its ArticleNo. Equipment without an
    /// individual is left out. For example, if three items share ArticleNo "A1", the first goes
    /// into oAllDeliveryEquipment and the second into the duplicate map. The third is ignored, and
    /// rows keyed "A1" are then rejected.
    /// </summary>
    private void LoadDeliveryEquipmentMaps()
    {
        ConsignationManager consignationManager = (ConsignationManager)oProject.ConsignationManager;
        ConsignationEquipmentFilter consignationEquipmentFilter = new ConsignationEquipmentFilter();
        __Array equipmentWithFilter = consignationManager.GetEquipmentWithFilter(consignationEquipmentFilter);
        bool lByIndividualId = false;
        bool lByIndividualNo = false;
        if (cSelectedIndividualIdOption == OPTION_INDIVIDUAL_ID)
        {
            lByIndividualId = true;
        }
        else if (cSelectedIndividualIdOption == OPTION_INDIVIDUAL_NO)
        {
            lByIndividualNo = true;
        }
        // Both maps are rebuilt on each validation, so a changed option or changed data takes
        // effect.
        oAllDeliveryEquipment = new Dictionary<string, ConsignationOrderEquipment>();
        oDuplicateDeliveryEquipment = new Dictionary<string, ConsignationOrderEquipment>();
        string cIndividualKey = "";
        int nEquipment = (int)VulcanRTFuncs.Functions.ALen(equipmentWithFilter);
        for (int i = 1; i <= nEquipment; i = checked(i + 1))
        {
            ConsignationOrderEquipment consignationOrderEquipment = (ConsignationOrderEquipment)__Usual.ToObject(equipmentWithFilter.__GetElement(i - 1));
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(consignationOrderEquipment.Individ)))
            {
                continue;
            }
            if (lByIndividualId)
            {
                cIndividualKey = VulcanRTFuncs.Functions.AsString(((Occurrence)consignationOrderEquipment.Individ).ID);
            }
            else if (lByIndividualNo)
            {
                cIndividualKey = consignationOrderEquipment.Individ.ArticleNo;
            }
            if (oAllDeliveryEquipment.ContainsKey(cIndividualKey))
            {
                if (!oDuplicateDeliveryEquipment.ContainsKey(cIndividualKey))
                {
                    oDuplicateDeliveryEquipment.Add(cIndividualKey, consignationOrderEquipment);
                }
            }
            else
            {
                oAllDeliveryEquipment.Add(cIndividualKey, consignationOrderEquipment);
            }
        }
    }

    public override string GetCaption()
    {
        return (string)Caption;
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Usual Destroy(params __Usual[] a)
    {
        // Raises the closing event with 0 before the base destroy runs, for any subscriber.
        EventHandler<int> eventHandler = DialogClosingEvent;
        if (eventHandler != null)
        {
            eventHandler(this, 0);
        }
        return base.Destroy();
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Array BuildImportAttributes(params __Usual[] a)
    {
        oIndividualIdAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_INDIVID_ID"), new __Symbol("ID"), "I", oProject);
        oIndividualIdAttribute.IsMandatory = false;
        oIndividualNumberAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_INDIVID_NO"), new __Symbol("ARTICLENO"), "C", oProject);
        oIndividualNumberAttribute.IsMandatory = false;
        oBarcodeAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_BARCODE"), new __Symbol("BARCODE"), "C", oProject);
        oBarcodeAttribute.IsMandatory = false;
        oSerialNumberAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_SERIAL_NO"), new __Symbol("SERIALNO"), "C", oProject);
        oSerialNumberAttribute.IsMandatory = false;
        // The registration-number column uses the user's "alt-id-custom" preference as its label
        // when it is set, and the localized default otherwise.
        string preferenceValue = UserPreferenceServiceExtensions.GetPreferenceValue((IUserPreferenceService)oProject.AppData, "alt-id-custom");
        string name = (!VulcanRTFuncs.Functions.Empty(preferenceValue)) ? preferenceValue : Languages.Language.GetLang("LANG_ALT_ID");
        oRegistrationNumberAttribute = new SimpleImportAttribute(name, new __Symbol("ALTERNATIVID"), "C", oProject);
        oRegistrationNumberAttribute.IsMandatory = false;
        oStatusAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_STATUS"), new __Symbol("STATUS"), "C", oProject);
        oStatusAttribute.IsMandatory = false;
        oArticleNameAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"), new __Symbol("NAME"), "C", oProject);
        oArticleNameAttribute.IsMandatory = false;
        oFabricateAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_MANUFACTURE"), new __Symbol("FABRICATE"), "C", oProject);
        oFabricateAttribute.IsMandatory = false;
        oModelNameAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_MODEL"), new __Symbol("MODELNAME"), "C", oProject);
        oModelNameAttribute.IsMandatory = false;
        oCommentAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_COMMENT"), new __Symbol("COMMENT"), "C", oProject);
        oCommentAttribute.IsMandatory = false;
        __Array aAttributes = new __Array();
        VulcanRTFuncs.Functions.AAdd(aAttributes, __Usual.op_Implicit(oIndividualIdAttribute));
        VulcanRTFuncs.Functions.AAdd(aAttributes, __Usual.op_Implicit(oIndividualNumberAttribute));
        VulcanRTFuncs.Functions.AAdd(aAttributes, __Usual.op_Implicit(oArticleNameAttribute));
        VulcanRTFuncs.Functions.AAdd(aAttributes, __Usual.op_Implicit(oModelNameAttribute));
        VulcanRTFuncs.Functions.AAdd(aAttributes, __Usual.op_Implicit(oFabricateAttribute));
        VulcanRTFuncs.Functions.AAdd(aAttributes, __Usual.op_Implicit(oRegistrationNumberAttribute));
        VulcanRTFuncs.Functions.AAdd(aAttributes, __Usual.op_Implicit(oSerialNumberAttribute));
        VulcanRTFuncs.Functions.AAdd(aAttributes, __Usual.op_Implicit(oBarcodeAttribute));
        VulcanRTFuncs.Functions.AAdd(aAttributes, __Usual.op_Implicit(oStatusAttribute));
        VulcanRTFuncs.Functions.AAdd(aAttributes, __Usual.op_Implicit(oCommentAttribute));
        return aAttributes;
    }

    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ListBoxSelect(params __Usual[] a)
    {
        __Usual oControlEvent = ((a != null && a.Length > 0) ? a[0] : default(__Usual));
        base.ListBoxSelect(oControlEvent);
        ControlEvent controlEvent = (ControlEvent)__Usual.ToObject(oControlEvent);
        if (controlEvent.Control == oIndividualIdOptions.Control)
        {
            cSelectedIndividualIdOption = (string)((ComboBox)oIndividualIdOptions.Control).CurrentItem;
            this.SelectedIndividualIdOptionChanged(cSelectedIndividualIdOption);
        }
        return __Usual._NIL;
    }

    public override void NotifyImportDone(bool lCommitted)
    {
        // Tells the shell window that individuals changed, whether or not the import was
        // committed.
        VulcanRTFuncs.Functions.Send(oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("INDIVIDUALSCHANGED"));
    }

    public override bool _ValidateImportAttributes(__Array aAttribs)
    {
        bool lValid = base._ValidateImportAttributes(aAttribs);
        string cOption = "";
        cOption = (string)((ComboBox)oIndividualIdOptions.Control).CurrentItem;
        if (cOption == OPTION_INDIVIDUAL_ID || cOption == OPTION_INDIVIDUAL_NO)
        {
            cSelectedIndividualIdOption = cOption;
        }
        else
        {
            ((MsgLoggerBase)oLogger).LogErr("Invalid individual identification option selected: '" + cOption + "'");
            return false;
        }
        // If the status query fails, the status map stays empty, and ImportRow then rejects every
        // non-empty status.
        this.LoadDeliveryEquipmentStatuses();
        this.LoadDeliveryEquipmentMaps();
        return lValid;
    }

    protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
    {
        return new ImportAndUpdateMsgLogger(Languages.Language.GetLang("LANG_INDIVIDUALS_WERE_UPDATED2"));
    }

    protected override void HandleSheetWasRead()
    {
        // Applies the mandatory flags again after a sheet is read, so the current option is
        // respected.
        SelectedIndividualIdOptionChanged(cSelectedIndividualIdOption);
    }

    [ClipperCallingConvention(new string[] { })]
    protected override void InitializeAttributes(params __Usual[] a)
    { }

    private bool GetValidatedStatus(ImportAttribute oAttribute, __Array aRowData)
    {
        string cStatus = "";
        cStatus = VulcanRTFuncs.Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
        bool result;
        if (oDeliveryEquipmentStatusCodes.ContainsKey(cStatus))
        {
            result = true;
        }
        else
        {
            ((MsgLoggerBase)oLogger).LogErr(string.Format(Languages.Language.GetLang("LANG_INVALID_STATUS_FOR_INDIVIDUAL"), cStatus));
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Returns true when every cell is empty, including a row with no cells.
    /// </summary>
    private bool IsEmptyRow(__Array aDataRow)
    {
        for (int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aDataRow); i = checked(i + 1))
        {
            if (!VulcanRTFuncs.Functions.Empty(aDataRow.__GetElement(i - 1)))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Fills oDeliveryEquipmentStatusCodes from the status option table in position order. The key
    /// is the lower-cased text and the value is the stored text. Two statuses that differ only in
    /// case would make Dictionary.Add throw.
    /// </summary>
    private void LoadDeliveryEquipmentStatuses()
    {
        string cQuery = "";
        oDeliveryEquipmentStatusCodes = new Dictionary<string, string>();
        cQuery = "SELECT status FROM consignation_equipment_status_option ORDER BY position ASC";
        SQLQuery oQuery = new SQLQuery(oProject.Connection, cQuery, new __Array(new __Usual[] { oProject.Number }), false);
        if (!oQuery.Success)
        {
            oQuery.Close();
            return;
        }
        while (!oQuery.EOF)
        {
            string cStatus = Library.Functions.FromDBToString(oQuery.FieldGetByName("status"));
            string cStatusKey = cStatus.ToLower();
            oDeliveryEquipmentStatusCodes.Add(cStatusKey, cStatus);
            oQuery.Skip(1);
        }
        oQuery.Close();
    }

    /// <summary>
    /// Passes each identifier option and whether it is the selected one, so at most one of the two
    /// identifier columns is flagged as mandatory.
    /// </summary>
    private void SelectedIndividualIdOptionChanged(string cSelectedOption)
    {
        SetMandatoryAttributeStatus(OPTION_INDIVIDUAL_ID, cSelectedOption == OPTION_INDIVIDUAL_ID, true);
        SetMandatoryAttributeStatus(OPTION_INDIVIDUAL_NO, cSelectedOption == OPTION_INDIVIDUAL_NO, true);
    }
}
