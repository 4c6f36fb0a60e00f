/*
 * Updates existing systems and components of a project from the rows of an Excel sheet.
 * BuildImportAttributes defines the columns and sets up the field data managers.
 * _ValidateImportAttributes then loads lookup maps of systems, components, statuses, contracts,
 * responsibilities, suppliers and component dynamic attributes, which ImportRow needs for every
 * row. Each row is matched by its number to a system or a component and checked for edit
 * permission and for an earlier row with the same number. Each chosen column is then written
 * through a fixed handler, a case-insensitive lookup map or the attribute's own ImportData, and
 * the item and its dynamic field data are saved. Counts of updated items go to the logger that
 * CreateMsgLogger returns.
 */
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix
{
    using System;
    using System.Runtime.InteropServices;
    using Vulcan.Internal;
    using Vulcan.VO;
    using Vulcan;
    using VulcanRTFuncs;
    using Vo.ProjectLibrary;
    using Vo.Library;


    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]                 
    public class SystemAndComponentImporterDialog : ExcelUpdaterDialog, global::Desktop.Common.Dialogs.Legacy.IVulcanDialog
    {

        /// <summary>
        /// Supplies the project's systems, status options and contracts to LoadSystems,
        /// LoadComponentStatuses and LoadContracts.
        /// </summary>
        private Classes.TdbManager oManager;
        /// <summary>
        /// Each of these fields holds an attribute object created in BuildImportAttributes.
        /// ImportRow tells columns apart by comparing references against these fields, so they must
        /// be the very instances placed in the attribute array.
        /// </summary>
        private Classes.SimpleImportAttribute oAlternativeNumberAttribute;
        private Classes.SimpleImportAttribute oContractNumberAttribute;
        private Classes.SimpleImportAttribute oLocationAttribute;
        private Classes.SimpleImportAttribute oManufacturerAttribute;
        private Classes.SimpleImportAttribute oNumberAttribute;
        private Classes.SimpleImportAttribute oProductNameAttribute;
        private Classes.SimpleImportAttribute oQuantityAttribute;
        private Classes.SimpleImportAttribute oQuantityUnitAttribute;
        private Classes.SimpleImportAttribute oResponsibilityAttribute;
        private Classes.SimpleImportAttribute oStatusAttribute;
        private Classes.SimpleImportAttribute oSupplierAttribute;


        //will contain information about which items related to systems and components exists.
        private Dictionary<string, Classes.TdbComponent> oComponentMap;
        /// <summary>
        /// These three maps go from an uppercased status, contract or responsibility to its stored
        /// spelling. Cell text therefore matches regardless of case, and the value written back
        /// keeps the stored case.
        /// </summary>
        private Dictionary<string, string> oComponentStatusMap;
        private Dictionary<string, string> oContractMap;
        private Dictionary<string, string> oResponsibilityMap;
        /// <summary>
        /// Keyed by uppercased supplier name. Both the manufacturer and the supplier columns use
        /// it, and it grows when CreateNewSupplier adds a name that is not yet known.
        /// </summary>
        private Dictionary<string, SupplierInfo> oSupplierMap;
        /// <summary>
        /// Systems keyed by their number exactly as stored. ImportRow checks this map before
        /// oComponentMap, so a number present in both is treated as a system.
        /// </summary>
        private Dictionary<string, Classes.TdbSystem> oSystemMap;


        //contain the components and systems that have been updated.
        private Dictionary<string, string> oDuplicateComponentMap;
        /// <summary>
        /// Key and value are both the number, and only the key is read. Both maps are recreated in
        /// each validation, so numbers from an earlier import run do not block a new one.
        /// </summary>
        private Dictionary<string, string> oDuplicateSystemMap;


        //some attributes
        private Classes.FieldDataManager oOtherFieldDataManager;
        /// <summary>
        /// Component dynamic attributes keyed by AttributeStringId and built against
        /// oOtherFieldDataManager. They are built separately from the attributes passed to
        /// ImportRow, so they have no data column until ImportRow copies one onto them.
        /// </summary>
        private Dictionary<string, Classes.DynamicImportAttribute> oOtherDynDataAttributeMap;
        /// <summary>
        /// True unless the project preference turns it off. When true, importing a quantity above 1
        /// marks a component as type unique.
        /// </summary>
        private bool lEnableComponentTypeUnique;

        public SystemAndComponentImporterDialog(object oOwner, Classes.Project oProject) : 
                base(oOwner, oProject, true)
        {
            lEnableMatchedFields = true;
            this.Caption = Language.Language.GetLang("LANG_UPDATE_SYSTEMS_AND_COMPONENTS_FROM_EXCEL");
            // The manager is bound to the project passed in and is read later by LoadSystems,
            // LoadComponentStatuses and LoadContracts.
            this.oManager = new Classes.TdbManager(oProject);
            // The preference is read once per dialog, so a change takes effect only for dialogs
            // created afterwards.
            this.lEnableComponentTypeUnique = !(oProject.AppData.GetPreferenceValueAsLogic("midafen-disable-typeunique"));
        }

        public override bool _ValidateImportAttributes (__Array aAttribs)
        {
            bool result;

            // Base validation runs first, and its result is returned unchanged; the loads below
            // run whatever that result is.
            bool valid = base._ValidateImportAttributes(aAttribs);


            //init maps for quick reference lookups.
            LoadSystems();
            LoadComponents();
            LoadComponentStatuses();
            LoadContracts();
            LoadResponsibilities();
            LoadSuppliers();
            oDuplicateComponentMap = new Dictionary<string, string>();
            oDuplicateSystemMap = new Dictionary<string, string>();
            LoadOtherDynDataAttributeMap();

            result = valid;

            return result;
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Array BuildImportAttributes (params __Usual[] a)
        {
            __Array result;

            __Array cNullVal = null;
            __Array cNullSym = null;
            __Array aAttribs = new __Array(new __Usual[0]);


            Classes.SimpleImportAttribute oAttrib;

            //denna ska allltid finnas med i en import
            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_MIDAFEN_CLASSIFICATION_NUMBER"), new __Symbol("NUMBER"), "C", oProject);
            // Number is the only mandatory attribute. ImportRow finds the system or component by
            // it and skips the row when it is empty.
            oAttrib.IsMandatory = true;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            // Kept so ImportRow can read the number column directly and pass over this attribute
            // in its loop.
            oNumberAttribute = oAttrib;

            // Name and description are not kept in fields, so ImportRow sends them to the
            // attribute's own ImportData in its default branch.
            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_NAME"), new __Symbol("NAME"), "C", oProject);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));

            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_RESPONSIBILITY"), new __Symbol("RESPONSIBILITY"), "C", oProject);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            // Stored so ImportRow can route this column through oResponsibilityMap instead of the
            // attribute's ImportData.
            oResponsibilityAttribute = oAttrib;

            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_CONTRACT"), new __Symbol("CONTRACTNO"), "C", oProject);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            oContractNumberAttribute = oAttrib;

            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_STATUS"), new __Symbol("STATUS"), "C", oProject);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            oStatusAttribute = oAttrib;

            // Uses type code I, unlike the C of the others. ImportRow parses the quantity text
            // itself instead of calling ImportData.
            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_QUANTITY"), new __Symbol("QUANTITY"), "I", oProject);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            oQuantityAttribute = oAttrib;

            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_UNIT"), new __Symbol("QUANTITYUNIT"), "C", oProject);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            oQuantityUnitAttribute = oAttrib;

            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_LOCATION"), new __Symbol("LOCATIONDESCRIPTION"), "C", oProject);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            oLocationAttribute = oAttrib;

            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_DESCRIPTION"), new __Symbol("DESCRIPTION"), "C", oProject);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));


            // Alternative trade number and product name (next) take an extra null argument and
            // apply only to components that are not standard components.
            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), new __Symbol("TYPE"), "C", oProject, cNullVal);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            oAlternativeNumberAttribute = oAttrib;

            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_PRODUCT_NAME"), new __Symbol("OWNER"), "C", oProject, cNullSym);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            oProductNameAttribute = oAttrib;

            // Manufacturer and supplier are both resolved through oSupplierMap and may create new
            // suppliers while rows are imported.
            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_MANUFACTURER"), new __Symbol("MANUFACTURERNAME"), "C", oProject);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            oManufacturerAttribute = oAttrib;

            oAttrib = new Classes.SimpleImportAttribute(Language.Language.GetLang("LANG_SUPPLIER"), new __Symbol("SUPPLIERNAME"), "C", oProject);
            oAttrib.IsMandatory = false;
            Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
            oSupplierAttribute = oAttrib;


            // These settings are made here and not in the constructor. Anything that reads
            // oWindowCache, oFieldDataManager or oOtherFieldDataManager needs this method to have
            // run first.
            oWindowCache = oProject.MidafenWindowCache;
            // System field data goes through oFieldDataManager and component field data through
            // oOtherFieldDataManager. ImportRow picks one by whether the row matched a system.
            oFieldDataManager = new Classes.TdbSystemFieldDataManager(oProject);
            oOtherFieldDataManager = new Classes.TdbComponentFieldDataManager(oProject);
            cDynDataName = Language.Language.GetLang("LANG_TECHNICAL_DATA");
            result = aAttribs;

            return result;
        }

        protected override Classes.MsgLoggerShowsMessagesBase CreateMsgLogger()
        {
            Classes.MsgLoggerShowsMessagesBase result;
            // ImportRow casts oLogger to this type to raise its system and component counters, so
            // the override has to keep returning it.
            result = new Classes.SystemAndComponentUpdateMsgLogger(Language.Language.GetLang("LANG_SYSTEMS_AND_COMPONENTS_WERE_UPDATED"));
            return result;
        }

        /// <summary>
        /// No work is done after an import, whether or not it was committed.
        /// </summary>
        public override void NotifyImportDone (bool lCommitted)
        {

        }

        /// <summary>
        /// Updates one system or component from one row. It returns true when the row is finished
        /// or skipped after logging: an empty number, an unknown number, a missing edit right, a
        /// repeated number or a missing component dynamic attribute. It returns false when a value
        /// is invalid, an ImportData call fails or a save fails. Properties already set on the item
        /// before a failing step stay set on the object held in the map.
        /// </summary>
        public override bool ImportRow (__Array aRowData, __Array aAttributes)
        {
            bool result;

            Classes.TdbSystem oSystem = null;
            Classes.TdbComponent oComponent = null;
            bool lSystem;
            bool lComponent;
            bool lHasChanged;
            bool lFieldWasUpdated;
            bool lRequireFieldSave;

            string cNumber = "";
            string cContractNo = "";
            string cNewValue = "";
            string cResponsibility = "";
            string cStatus = "";
            int nQuantity;
            int nAttribCol;
            int i;
            Classes.ImportAttribute oAttribute;
            SupplierInfo rSupplierInfo;
            Classes.SaveResult eSaveResult;
            string cAttributeStringId = "";


            // All flags start false for each row. CurrentRowAffected is reset too, because it is
            // read at the end to decide whether this row counts as an update.
            lRequireFieldSave = false;
            lHasChanged = false;
            lSystem = false;
            lComponent = false;
            lFieldWasUpdated = false;

            oLogger.CurrentRowAffected = false;
            // DataColInRow is one-based while the row array is read zero-based, hence the minus
            // one; every column below uses the same offset.
            cNumber = global::Library.Functions.FromExcelToString(aRowData.__GetElement(oNumberAttribute.DataColInRow - 1));
            // A row with no number is passed over silently, without a log entry and without
            // counting.
            if (Functions.Empty((__Usual) (cNumber)))
            {
                result = true;
                return result;
            }

            //check if cNumber is a valid system or component.
            if (oSystemMap.ContainsKey(cNumber))
            {
                // Lookups are case sensitive, so the cell text must equal the stored number
                // exactly. A number found here never reaches the component map.
                lSystem = true;
                oSystem = oSystemMap[cNumber];

                //check if user has permission to edit this system
                if (!oSystem.Editable)
                {
                    oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_NO_PERMISSION_TO_EDIT_SYSTEM"), cNumber));
                    result = true;
                    return result;
                }

                //check if this system has already been processed.
                if (oDuplicateSystemMap.ContainsKey(cNumber))
                {
                    oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_SYSTEM_HAS_ALREADY_BEEN_UPDATED"), cNumber));
                    result = true;
                    return result;
                }
                else
                {
                    // The number is recorded before any column is imported, so a later row with
                    // the same number is rejected even if this row fails.
                    oDuplicateSystemMap.Add(cNumber, cNumber);
                }
            }
            else if (oComponentMap.ContainsKey(cNumber))
            {
                lComponent = true;
                // Same permission and repeat checks as for systems, against the component's own
                // Editable flag and oDuplicateComponentMap.
                oComponent = oComponentMap[cNumber];

                //check if user has permission to edit this component
                if (!oComponent.Editable)
                {
                    oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_NO_PERMISSION_TO_EDIT_COMPONENT"), cNumber));
                    result = true;
                    return result;
                }

                //check if this component has already been processed.
                if (oDuplicateComponentMap.ContainsKey(cNumber))
                {
                    oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_COMPONENT_HAS_ALREADY_BEEN_UPDATED"), cNumber));
                    result = true;
                    return result;
                }
                else
                {
                    oDuplicateComponentMap.Add(cNumber, cNumber);
                }

            }
            else
            {
                //neither a valid system nor a valid comonent
                oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_NUMBER_DOES_NOT_BELONG_TO_SYSTEM_OR_COMPONENT"), Language.Language.GetLang("LANG_NO"), cNumber));
                // The message gets two arguments, a localized label and the cell text.
                result = true;
                return result;
            }


            //check if this systems or components has dynamic data to save.
            if (Functions.AScan(aAttributes, new IsDynamicImportAttributeBlock()) != 0) 
            {
                // AScan returns the position of the first attribute the code block accepts, or
                // zero when none is dynamic. With any dynamic attribute present, field data must
                // be saved at the end. The manager matching the item's kind is pointed at the item
                // before any dynamic attribute is imported.
                lRequireFieldSave = true;
                lFieldWasUpdated = true;
                if (lSystem)
                {
                    oFieldDataManager.Item = oSystem;
                }
                else
                {
                    oOtherFieldDataManager.Item = oComponent;
                }
            }


            // Attributes are counted one-based as in the Vulcan array functions and read
            // zero-based through __GetElement.
            nAttribCol = (int) Functions.ALen(aAttributes);

            for (i = 1; i <= nAttribCol; i++)
            {
                oAttribute = (Classes.ImportAttribute) __Usual.ToObject(aAttributes.__GetElement(i - 1));
                // Reference comparison with the stored fields decides which handler runs. An
                // attribute that matches none of them falls through to the default branch at the
                // end of the loop.
                if (oAttribute == oNumberAttribute)
                {
                    //number has already been handled.
                    continue;
                }
                else if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oAttribute), "DYNAMICIMPORTATTRIBUTE"))
                {
                    //with dynamic attributes we do not know if it is a system or a component so we need to check.

                    //save data if this is the first time we update this dynamic data.
                    if (lFieldWasUpdated)
                    {
                        lFieldWasUpdated = false; //reset value so we know that we only enter this section once.
                        // Runs only for the first dynamic attribute of the row. The item is saved
                        // before its dynamic data is imported, and a failed save fails the row.
                        if (lSystem)
                        {
                            lHasChanged = oSystem.HasChanged;

                            if (!(oSystem.Save()))
                            {
                                oLogger.LogErr(Language.Language.GetLang("LANG_ERROR_SAVING_SYSTEM"));
                                result = false;
                                return result;
                            }
                        }
                        else
                        {
                            lHasChanged = oComponent.HasChanged;

                            if (!(oComponent.Save()))
                            {
                                oLogger.LogErr(Language.Language.GetLang("LANG_ERROR_SAVING_COMPONENT"));
                                result = false;
                                return result;
                            }
                        }
                    }


                    if (lSystem)
                    {
                        // For a system, the attribute from the list imports straight into the
                        // system.
                        if (!(oAttribute.ImportData(oSystem,
                                                        aRowData)))
                        {
                            oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_SYSTEM"),
                                                           oAttribute.Name,
                                                            oSystem.Number));
                            result = false;
                            return result;
                        }
                    }
                    else if (lComponent)
                    {
                        // For a component, the matching attribute is looked up by
                        // AttributeStringId in the map built against the component field manager.
                        // A missing entry is logged and abandons the rest of the row with a true
                        // result, so neither the final item save nor the field data save runs.
                        cAttributeStringId = oAttribute.AttributeStringId;
                        Classes.DynamicImportAttribute oDynAttribute;
                        oOtherDynDataAttributeMap.TryGetValue(cAttributeStringId, out oDynAttribute);


                        if (oDynAttribute == null)
                        {
                            oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_COULD_NOT_FIND_DYNAMIC_IMPORT_ATTRIBUTE"),
                                                          cAttributeStringId, oComponent.Number));
                            result = true;
                            return result;
                        }

                        // The map entry has no column yet. The include flag, the chosen column and
                        // its offset are copied from the listed attribute and checked before
                        // importing.
                        oDynAttribute.IncludeInImport = true;
                        oDynAttribute.DataCol = oAttribute.DataCol;
                        oDynAttribute.ColOffset = oAttribute.ColOffset;
                        oDynAttribute.CheckIfDataColumnIsValid();


                        if (!(oDynAttribute.ImportData(oComponent,
                                                        aRowData)))
                        {
                            oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_COMPONENT"),
                                                           oAttribute.Name,
                                                            oComponent.Number));
                            result = false;
                            return result;
                        }
                    }

                    // Dynamic attributes never reach the fixed handlers below.
                    continue;//continue with next attribute.
                }


                if (oAttribute == oResponsibilityAttribute)
                {
                    // An empty cell clears responsibility. Otherwise the text is uppercased and
                    // must match a project responsibility, and the stored spelling from the map is
                    // assigned. With a responsibility stored as El, a cell reading el or EL both
                    // set El, while an unknown value fails the row.
                    if (Functions.Empty(aRowData.__GetElement(oAttribute.DataColInRow - 1)))
                    {
                        if (lSystem)
                        {
                            oSystem.Responsibility = "";
                        }
                        else
                        {
                            oComponent.Responsibility = "";
                        }
                    }
                    else
                    {
                        cResponsibility = Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
                        cResponsibility = cResponsibility.ToUpper();
                        if (oResponsibilityMap.ContainsKey(cResponsibility))
                        {
                            cNewValue = oResponsibilityMap[cResponsibility];
                            if (lSystem)
                            {
                                oSystem.Responsibility = cNewValue;
                            }
                            else
                            {
                                oComponent.Responsibility = cNewValue;
                            }
                        }
                        else
                        {
                            oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_RESPONSIBILITY_IS_INVALID"), cResponsibility));
                            result = false;
                            return result;
                        }
                    }
                }
                else if (oAttribute == oContractNumberAttribute)
                {
                    // The cell text, or the empty string for an empty cell, is uppercased and
                    // looked up in oContractMap. A match assigns the stored spelling; a value with
                    // no entry is logged and fails the row.
                    if (Functions.Empty(aRowData.__GetElement(oAttribute.DataColInRow - 1)))
                    {
                        cContractNo = String.Empty;
                    }
                    else
                    {
                        cContractNo = Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
                        cContractNo = cContractNo.ToUpper();
                    }
                    if (oContractMap.ContainsKey(cContractNo))
                    {
                        cNewValue = oContractMap[cContractNo];
                        if (lSystem)
                        {
                            oSystem.ContractNo = cNewValue;
                        }
                        else
                        {
                            oComponent.ContractNo = cNewValue;
                        }
                    }
                    else
                    {
                        oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_CONTRACT_NUMBER_IS_INVALID"), cContractNo));
                        result = false;
                        return result;
                    }
                }
                else if (oAttribute == oStatusAttribute)
                {
                    // An empty cell maps to the empty entry that LoadComponentStatuses always
                    // adds, so it clears the status. Systems and components share the same status
                    // list.
                    if (Functions.Empty(aRowData.__GetElement(oAttribute.DataColInRow - 1)))
                    {
                        cStatus = String.Empty;
                    }
                    else
                    {
                        cStatus = Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
                        cStatus = cStatus.ToUpper();
                    }
                    if (oComponentStatusMap.ContainsKey(cStatus))
                    {
                        cNewValue = oComponentStatusMap[cStatus];
                        if (lSystem)
                        {
                            oSystem.Status = cNewValue;
                        }
                        else
                        {
                            oComponent.Status = cNewValue;
                        }
                    }
                    else
                    {
                        oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_COMPONENT_STATUS_IS_INVALID"), cStatus));
                        result = false;
                        return result;
                    }
                }
                else if (oAttribute == oQuantityAttribute)
                {
                    //only applicable to components. skip if we are updating a system.
                    if (lSystem)
                    {
                        // Quantity applies to components only; for a system the column is ignored
                        // without a message.
                        continue;
                    }

                    cNewValue = Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
                    // An empty cell means zero. Other text is parsed as a double with the current
                    // culture and rounded by Convert.ToInt32, which rounds halves to even: 2.5
                    // gives 2, 3.5 gives 4 and 0.4 gives 0. A value beyond the int range makes
                    // Convert.ToInt32 throw instead of logging.
                    if (Functions.Empty((__Usual) (cNewValue)))
                    {
                        nQuantity = 0;
                    }
                    else
                    {
                        double rDeci;
                        if (double.TryParse(cNewValue, out rDeci))
                        {
                            nQuantity = Convert.ToInt32(rDeci);
                        }
                        else
                        {
                            // Text that cannot be parsed gives -1, which is logged and fails the
                            // row.
                            nQuantity = -1;
                        }

                    }

                    // Negative results, whether typed or from text that failed to parse, are
                    // logged with the raw cell text and fail the row. Zero is accepted.
                    if (nQuantity < 0)
                    {
                        oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_QUANTITY_IS_INVALID"), cNewValue));
                        result = false;
                        return result;
                    }

                    // With the preference on, a quantity such as 3 turns type uniqueness on. A
                    // later quantity of 0 or 1 never turns it off again.
                    if ((lEnableComponentTypeUnique && nQuantity > 1) && !oComponent.IsTypeUnique)
                    {
                        oComponent.IsTypeUnique = true;
                    }

                    oComponent.Quantity = nQuantity;
                }
                else if (oAttribute == oQuantityUnitAttribute)
                {
                    //only applicable to components. skip if we are updating a system.
                    if (lSystem)
                    {
                        continue;
                    }

                    // The unit is stored as written, with no case folding and no lookup list; an
                    // empty cell clears it.
                    if (Functions.Empty(aRowData.__GetElement(oAttribute.DataColInRow - 1)))
                    {
                        oComponent.QuantityUnit = "";
                    }
                    else
                    {
                        cNewValue = Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
                        oComponent.QuantityUnit = cNewValue;
                    }
                }
            
                else if (oAttribute == oProductNameAttribute)
                {
                    //not applicable to components  we do not need to add a log message here for every row since 
                    //we only will have one log entry for this row if an exception is thrown.
                    //skip if we are updating a system.
                    if (lSystem)
                    {
                        continue;
                    }
                    // Standard components keep their product name. A warning is logged and the row
                    // goes on, so this column alone never fails a row.
                    if (oComponent.IsStandardComponent)
                    {
                        oLogger.LogWarning(String.Format(Language.Language.GetLang("LANG_UNABLE_TO_IMPORT_ATTRIBUTE_FOR_STANDARD_COMPONENT"),
                                                        oComponent.Number, oAttribute.Name));
                    }
                    else if (Functions.Empty(aRowData.__GetElement(oAttribute.DataColInRow - 1)))
                    {
                        oComponent.ProductName = "";
                    }
                    else
                    {
                        cNewValue = Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
                        oComponent.ProductName = cNewValue;
                    }
                }
            
                else if (oAttribute == oAlternativeNumberAttribute)
                {
                    //not applicable to components can be standard component - we do not need to add a log message here for every row since 
                    //we only will have one log entry for this row if an exception is thrown.
                    //skip if we are updating a system.
                    if (lSystem)
                    {
                        continue;
                    }
                    // Same rule as for product name: a standard component only gets a warning, and
                    // an empty cell clears the value on other components.
                    if (oComponent.IsStandardComponent)
                    {
                        oLogger.LogWarning(String.Format(Language.Language.GetLang("LANG_UNABLE_TO_IMPORT_ATTRIBUTE_FOR_STANDARD_COMPONENT"),
                                                        oComponent.Number, oAttribute.Name));
                    }
                    else if (Functions.Empty(aRowData.__GetElement(oAttribute.DataColInRow - 1)))
                    {
                        oComponent.AlternativeNo = "";
                    }
                    else
                    {
                        cNewValue = Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
                        oComponent.AlternativeNo = cNewValue;
                    }
                }
            
                else if (oAttribute == oManufacturerAttribute)
                {
                    //not applicable to components for standard component
                    if (lComponent && oComponent.IsStandardComponent)
                    {
                        // Manufacturer applies to systems as well; only standard components are
                        // excluded, with a warning.
                        oLogger.LogWarning(String.Format(Language.Language.GetLang("LANG_UNABLE_TO_IMPORT_ATTRIBUTE_FOR_STANDARD_COMPONENT"),
                                                        oComponent.Number, oAttribute.Name));
                    }
                    else if (Functions.Empty(aRowData.__GetElement(oAttribute.DataColInRow - 1)))
                    {
                        // An empty cell clears the manufacturer by setting its id to 0.
                        if (lSystem)
                        {
                            oSystem.ManufacturerId = 0;
                        }
                        else
                        {
                            oComponent.ManufacturerId = 0;
                        }
                    }
                    else
                    {
                        // Manufacturers are looked up in the supplier map by uppercased name. A
                        // name that is not found creates and saves a new supplier from the cell
                        // text as written, and its id is then assigned. For example, acme ab finds
                        // an existing Acme AB.
                        cNewValue = Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
                        cNewValue = cNewValue.ToUpper();
                        if (oSupplierMap.ContainsKey(cNewValue))
                        {
                            rSupplierInfo = oSupplierMap[cNewValue];
                        }
                        else
                        {
                            rSupplierInfo = this.CreateNewSupplier(Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1)));
                        }

                        if (lSystem)
                        {
                            oSystem.ManufacturerId = rSupplierInfo.Id;
                        }
                        else
                        {
                            oComponent.ManufacturerId = rSupplierInfo.Id;
                        }
                    }
                }
            
                else if (oAttribute == oSupplierAttribute)
                {
                    //not applicable to components for standard component
                    if (lComponent && oComponent.IsStandardComponent)
                    {
                        // Supplier follows the manufacturer rules and shares the same map, so a
                        // name created for one column is found by the other in later rows.
                        oLogger.LogWarning(String.Format(Language.Language.GetLang("LANG_UNABLE_TO_IMPORT_ATTRIBUTE_FOR_STANDARD_COMPONENT"),
                                                        oComponent.Number, oAttribute.Name));
                    }
                    else if (Functions.Empty(aRowData.__GetElement(oAttribute.DataColInRow - 1)))
                    {
                        if (lSystem)
                        {
                            oSystem.SupplierId = 0;
                        }
                        else
                        {
                            oComponent.SupplierId = 0;
                        }
                    }
                    else
                    {
                        cNewValue = Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
                        cNewValue = cNewValue.ToUpper();
                        if (oSupplierMap.ContainsKey(cNewValue))
                        {
                            rSupplierInfo = oSupplierMap[cNewValue];
                        }
                        else
                        {
                            rSupplierInfo = this.CreateNewSupplier(Functions.AsString(aRowData.__GetElement(oAttribute.DataColInRow - 1)));
                        }


                        if (lSystem)
                        {
                            oSystem.SupplierId = rSupplierInfo.Id;
                        }
                        else
                        {
                            oComponent.SupplierId = rSupplierInfo.Id;
                        }
                    }
                }
                else
                {
                    //import using the defualt attribute implementation.
                    if (lSystem && !oAttribute.ImportData(oSystem,
                                                               aRowData))
                    {
                        oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_SYSTEM"),
                                                       oAttribute.Name,
                                                        oSystem.Number));
                        result = false;
                        return result;
                    }


                    // Only one of lSystem and lComponent is true here, so exactly one of the two
                    // ImportData calls runs, and its failure fails the row.
                    if (lComponent && !oAttribute.ImportData(oComponent, aRowData))
                    {
                        oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_COMPONENT"),
                                                        oAttribute.Name,
                                                        oComponent.Number));
                        result = false;
                        return result;
                    }
                }
            }


            //save systems and components if any changes has been made.
            if (lSystem)
            {
                // HasChanged is read before Save to decide whether the row counts as an update. A
                // row whose values equal the stored ones, and whose field data held nothing, is
                // saved but not counted.
                lHasChanged = oSystem.HasChanged;

                if (!(oSystem.Save()))
                {
                    oLogger.LogErr(Language.Language.GetLang("LANG_ERROR_SAVING_SYSTEM"));
                    result = false;
                    return result;
                }

                if (lRequireFieldSave)
                {
                    // SaveOptimized reports on the field data. DidNotHaveData is accepted silently
                    // and HadData marks the row as affected. Any other result fails the row, even
                    // though the system itself has already been saved.
                    eSaveResult = oFieldDataManager.SaveOptimized();

                    switch (eSaveResult)
                    {
                        case Classes.SaveResult.DidNotHaveData:
                            break;
                        case Classes.SaveResult.HadData:
                            oLogger.CurrentRowAffected = true;
                            break;
                        default:
                            oLogger.LogErr(Language.Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                            result = false;
                            return result;
                    }
                }


                // The system counter rises once per row when either the system or its field data
                // changed.
                if ((lHasChanged) || oLogger.CurrentRowAffected)
                {
                    ((Classes.SystemAndComponentUpdateMsgLogger) oLogger).IncreaseUpdatedSystems(1);
                }
            }
        
            else
            {
                // Same sequence as for systems, using the component field data manager and the
                // component counter.
                lHasChanged = oComponent.HasChanged;

                if (!(oComponent.Save()))
                {
                    oLogger.LogErr(Language.Language.GetLang("LANG_ERROR_SAVING_COMPONENT"));
                    result = false;
                    return result;
                }
                if (lRequireFieldSave)
                {
                    eSaveResult = oOtherFieldDataManager.SaveOptimized();

                    switch (eSaveResult)
                    {
                        case Classes.SaveResult.DidNotHaveData:
                            break;
                        case Classes.SaveResult.HadData:
                            oLogger.CurrentRowAffected = true;
                            break;
                        default:
                            oLogger.LogErr(Language.Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                            result = false;
                            return result;
                    }
                }

                if ((lHasChanged) || oLogger.CurrentRowAffected)
                {
                    ((Classes.SystemAndComponentUpdateMsgLogger) oLogger).IncreaseUpdatedComponents(1);
                }
            }

            result = true;
            return result;
        }
        [ClipperCallingConvention(new string[] { })]                              
        protected override void InitializeAttributes(params __Usual[] a)              
        {
            // Does no work here; the attributes for this dialog come from BuildImportAttributes.
            return;
        }

        private SupplierInfo CreateNewSupplier(string cName)
        {
            SupplierInfo result;
            // The supplier keeps the name as typed but is stored under its uppercased name. Later
            // rows with any casing of that name reuse it instead of creating another.
            Classes.Supplier oSupplier = new Classes.Supplier(Vulcan.__Usual.op_Implicit(oProject));
            oSupplier.Name = cName;
            oSupplier.Save();
            // The id is read after Save so the new supplier's id can be assigned to systems and
            // components.
            SupplierInfo rSupplierInfo = new SupplierInfo(oSupplier.ID, oSupplier.Name);
            oSupplierMap.Add(rSupplierInfo.Name.ToUpper(), rSupplierInfo);
            result = rSupplierInfo;
            return result;
        }


        private void LoadComponents()
        {
            string cSql = "";
            // Loads every component of the project in one query with its joined room, supplier,
            // contract, standard component and file count data. Each result row is handed to
            // TdbComponent.Load.
            oComponentMap = new Dictionary<string, Classes.TdbComponent>();
            //läs in alla komponenter
            cSql = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, " + 
                   "        sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, " + 
                   "        r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, " + 
                   "        contr.no || ' - ' || contr.name as contract_text, " + 
                   " std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, " +
				   " std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " +
                   " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " + 
				   " LEFT JOIN room r ON (r.id=c.room_id)" +
                   " LEFT JOIN supplier sup ON sup.supplier_id=c.supplier" + 
                   " LEFT JOIN supplier m ON m.supplier_id=c.manufacturer" + 
                   " LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id)" + 
				    " LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id" +
                   " LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier" +
				   " LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer" +
				   "  LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count " +
				   "            FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files" +
				   "            FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m" +
				   "                                ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), " +
                   " tdb_component_classification cl" + 
                   " WHERE (cl.classification = c.classification)" + 
                   " AND c.project_id = ?" + 
                   " ORDER BY component_number";

            // The single ? is bound to oProject.Number. The inner join with tdb_system and the
            // comma join with tdb_component_classification keep only components that have a system
            // and a known classification. Other components are absent from the map, so their
            // numbers are reported as unknown. document_count adds the component's own files to
            // those of its standard component, counting a missing side as 0: 2 own files and 3
            // standard files give 5.
            SQLQuery oQuery = new SQLQuery(oProject.Connection, cSql, new __Array(new __Usual[] { oProject.Number }),
                                                                                            new __Array(new __Usual[] { false }));

            if (!(oQuery.Success))
            {
                // When the query fails, the map stays empty and every component number in the
                // sheet is logged as not belonging to a system or component.
                return;
            }


            while (!(oQuery.EOF))
            {
                // Each row becomes a component keyed by its number; Dictionary.Add throws if two
                // components share a number.
                int nId = oQuery.FieldGetIntByName("id");
                Classes.TdbComponent oComponent = new Classes.TdbComponent(nId, oProject);
                oComponent.Load(oQuery);
                oComponentMap.Add(oComponent.Number, oComponent);
                oQuery.Skip(1);
            }
            oQuery.Close();
        }

        private void LoadComponentStatuses()
        {
            __Array aData;
            int i;
            string cIdentity = "";

            oComponentStatusMap = new Dictionary<string, string>();
            // Each status option is keyed in uppercase. Two options that differ only in case would
            // make Add throw.
            aData = oManager.ElementStatusOptions;
            for (i = 1; i <= (int) Functions.ALen(aData); i++)
            {
                cIdentity = ((string) (aData.__GetElement(i - 1)));
                oComponentStatusMap.Add(cIdentity.ToUpper(), cIdentity);
            }
        
            //special, use an empty if no data cel is specified
            oComponentStatusMap.Add(String.Empty, String.Empty);
        }

        private void LoadContracts()
        {
            __Array aData;
            int i;
            string cIdentity = "";
            oContractMap = new Dictionary<string, string>();
            aData = oManager.Contracts;
            for (i = 1; i <= (int) Functions.ALen(aData); i++)
            {
                // Each entry of Contracts is itself an array, and the element read with index 1 is
                // the identity kept, uppercased for the key.
                cIdentity = ((string) (aData.__GetElement(i - 1, 1)));
                oContractMap.Add(cIdentity.ToUpper(), cIdentity);
            }
        }


        //udda kolumner
        private void LoadOtherDynDataAttributeMap()
        {
            oOtherDynDataAttributeMap = new Dictionary<string, Classes.DynamicImportAttribute>();
            // Built against the component field data manager and the window cache that
            // BuildImportAttributes set. Each attribute logs through the dialog's logger, and a
            // repeated AttributeStringId makes Add throw.
            __Array aAttributes = Classes.DynamicImportAttributeBuilder.Build(oWindowCache, oOtherFieldDataManager, oProject);
            int i;
            int nAttrib = (int) Functions.ALen(aAttributes);
            for (i = 1; i <= nAttrib; i++)
            {
                Classes.DynamicImportAttribute attrib = (Classes.DynamicImportAttribute) __Usual.ToObject(aAttributes.__GetElement(i - 1));
                //note: we are not settings the DataCol at this time since the input from the user is not available at this stage.
                attrib.Logger = ((Classes.MsgLoggerBase)oLogger);
                oOtherDynDataAttributeMap.Add(attrib.AttributeStringId, attrib);
            }
        }

        private void LoadResponsibilities()
        {
            __Array aData;
            int i;
            string cIdentity = "";
            oResponsibilityMap = new Dictionary<string, string>();
            // Same shape as LoadContracts, reading the element at index 1 of each responsibility
            // entry from the project.
            aData = oProject.ArticleResponsibility;
            for (i = 1; i <= (int) Functions.ALen(aData); i++)
            {
                cIdentity = ((string) (aData.__GetElement(i - 1, 1)));
                oResponsibilityMap.Add(cIdentity.ToUpper(), cIdentity);
            }
        }

        private void LoadSuppliers()
        {
            // Reads every row of the supplier table, not only this project's, ordered by name.
            SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT supplier_id AS id, name FROM supplier ORDER BY name", new __Array(new __Usual[0]));

            int nId;
            string cName = "";
            oSupplierMap = new Dictionary<string, SupplierInfo>();

            if (!(oQuery.Success))
            {
                return;
            }
        
            while (!(oQuery.EOF))
            {
                nId = oQuery.FieldGetIntByName("id");
                cName = oQuery.FieldGetStringByName("name");
                // Names that are equal after uppercasing keep only the first row read, so that
                // row's id is the one used for both manufacturer and supplier.
                if (!(oSupplierMap.ContainsKey(cName.ToUpper())))
                {
                    oSupplierMap.Add(cName.ToUpper(), new SupplierInfo(nId, cName));
                }
                oQuery.Skip(1);
            }
        
            oQuery.Close();
        }

        private void LoadSystems()
        {
            oSystemMap = new Dictionary<string, Classes.TdbSystem>();
            // Systems come from the manager rather than from SQL. Each number is read late-bound
            // through IVarGet, and a repeated number makes Add throw.
            System.Collections.ArrayList aData = oManager.GetAllSystems();
            foreach (object system in aData)
            {
                oSystemMap.Add(((string) (Functions.IVarGet(system, "Number"))), ((Classes.TdbSystem) (system)));
            }
        }

        /// <summary>
        /// One-argument code block that AScan calls in ImportRow for each attribute. It answers
        /// true for elements that are DynamicImportAttribute instances.
        /// </summary>
        private sealed class IsDynamicImportAttributeBlock : Codeblock
        {
            internal IsDynamicImportAttributeBlock() : base(1)
            {
            }

            public override __Usual Eval(params __Usual[] args)
            {
                __Usual oItem = Codeblock._BlockArg(args, 0);
                return Functions.IsInstanceOf(__Usual.ToObject(oItem), "DynamicImportAttribute");
            }
        }
    }
}
