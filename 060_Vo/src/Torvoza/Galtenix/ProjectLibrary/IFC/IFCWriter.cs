/*
 * Writes project data into a model database using IFC entity names, through two connections taken
 * from the project: SQL queries go through oProject.Connection, and model calls go through the EDM
 * connection kept in oConnection. Specification data flows through _UpdateSpecData. It refreshes
 * unit types, picks a data source for the table prefix and builds a property query. It then hands
 * that query, the key and the property set names from _GetSpecFlagsToDelete to
 * _UpdateModelUsingQueryFunction, which turns the rows into XML and calls a named function in the
 * galteNix schema. _UpdateProject writes the project name and programmed area, and DeleteIfcObject
 * calls DeepDelete. The two edit methods read attributes with IfcRoomReader, show a dynamic form
 * and write changed values back one by one through SetAttributeValue.
 */
using System;
using System.Linq;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vo.ProjectLibrary;
using Infrastructure.Preferences;

namespace Torvoza.Galtenix.ProjectLibrary.IFC {
    /// <summary>
    /// Class for writing model to galteNix database using IFC Entity names
    /// </summary>
    public class IFCWriter {
        protected Torvoza.Galtenix.Classes.Project oProject;
        /// <summary>
        /// Captured once in the constructor, so if the project's EDM property is replaced later,
        /// this writer keeps the connection it started with.
        /// </summary>
        protected EDMIConnection oConnection;

        protected __VOFloat nFeetToMeter = new __VOFloat(((double)(0.30480000000000001)), (int)0, (int)4);
        /// <summary>
        /// This is 0.3048 squared (0.3048 × 0.3048 = 0.09290304), kept with 8 decimals;
        /// _UpdateProject uses it to turn square feet into square meters.
        /// </summary>
        protected __VOFloat nSquereFeetToSquareMeter = new __VOFloat(((double)(0.09290304)), (int)0, (int)8);

        public IFCWriter(Torvoza.Galtenix.Classes.Project oProject) {
            this.oProject = oProject;
            this.oConnection = this.oProject.EDM;
        }

        /// <summary>
        /// Returns one property set name per flag that has at least one field, because of the inner
        /// JOIN. It gives an empty array when the prefix is unsupported or the query fails. Only
        /// the base prefixes are accepted, the ones _UpdateSpecData reduces its variants to, such
        /// as 'tdb' rather than 'tdb_system', and 'rfp' rather than 'standard_rfp'.
        /// </summary>
        public virtual __Array _GetSpecFlagsToDelete(string cSpecTablePrefix) {
            string cQuery = "";
            SQLQuery oQuery = default(SQLQuery);
            __Array aFlagsToDelete = new __Array();
            // string.Compare with ignoreCase false is case sensitive, so 'TDB' is rejected. The
            // check also keeps the prefix, which is spliced into the SQL text below, to these four
            // values.
            if (((string.Compare(cSpecTablePrefix, "tdb", false) != 0) && (string.Compare(cSpecTablePrefix, "rfp", false) != 0) && (string.Compare(cSpecTablePrefix, "article", false) != 0) && (string.Compare(cSpecTablePrefix, "function_program", false) != 0))) {
                global::Library.Functions.DebugOutput(new __Usual("ERROR: Unsupported table prefix: "), new __Usual(cSpecTablePrefix));
                return new __Array();
            }

            // A flag without an explicit set name maps to 'Pset_galteNix_' plus its name with
            // spaces replaced by underscores. GROUP BY 1 returns each name once, even when a flag
            // has many fields.
            cQuery = " SELECT " + "  COALESCE (ifc_propertyset_name, 'Pset_galteNix_' || replace(flag.name, ' ', '_')) AS pset_name " + " FROM " + "XXX_flag flag" + " JOIN " + "XXX_field field USING (flag_no) " + " GROUP BY 1 ";

            // Every 'XXX' becomes the prefix, so 'rfp' reads rfp_flag joined with rfp_field.
            cQuery = VulcanRTFuncs.Functions.StrTran(cQuery, "XXX", cSpecTablePrefix);

            // Runs on the project's SQL connection, not on oConnection, and binds no parameters.
            oQuery = new SQLQuery(this.oProject.Connection, cQuery, new __Array(), false);
            if ((oQuery.Success == false)) {
                oQuery.Close();
                return new __Array();
            }

            while (!((oQuery.EOF))) {
                VulcanRTFuncs.Functions.AAdd(aFlagsToDelete, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("pset_name")));
                oQuery.Skip(1);
            }
            oQuery.Close();

            return aFlagsToDelete;
        }
        /// <summary>
        /// Runs cQuery, turns its rows into XML of the view type cQueryViewType with aExtraParams,
        /// and calls cQueryFunction in the galteNix schema. An empty cQuery skips the SQL step.
        /// </summary>
        public virtual bool _UpdateModelUsingQueryFunction(string cQuery, __Array aQueryParams, string cQueryViewType, __Array aExtraParams, string cQueryFunction) {
            SQLQuery oQuery = default(SQLQuery);
            string cXmlParams = "";
            soltaDex.edmiCOM.QueryResult oResult = default(soltaDex.edmiCOM.QueryResult);

            // With an empty cQuery, oQuery keeps its default null and is passed as is to
            // BuildXMLParamsFromSQLQuery. This is how the clear-only mode of _UpdateSpecData sends
            // only the extra parameters.
            if ((!(VulcanRTFuncs.Functions.Empty(cQuery)))) {
                oQuery = new SQLQuery(this.oProject.Connection, cQuery, aQueryParams, false);
                if ((oQuery.Success == false)) {
                    return false;
                }
            }

            // The EDM connection is checked only after the SQL step, so the SQL query has already
            // run when this returns false.
            if (this.oConnection == null) {
                global::Library.Functions.DebugOutput(new __Usual("ERROR IFCWriter._UpdateModelUsingQueryFunction() No longer connected"));
                return false;
            }
            cXmlParams = this.oConnection.BuildXMLParamsFromSQLQuery(oQuery, cQueryViewType, aExtraParams);
            if ((VulcanRTFuncs.Functions.Empty(cXmlParams))) {
                global::Library.Functions.DebugOutput(new __Usual("ERROR building query"));
                return false;
            }
            oResult = this.oConnection.ExecuteQueryXmlParam("galteNix", cQueryFunction, cXmlParams, true);
            // The method's result is whatever DebugQueryResult reports for the function call.
            return this.oConnection.DebugQueryResult(oResult);
        }

        /// <summary>
        /// uId is bound to the single '?' placeholder of the chosen data source. uKey, either a
        /// scalar or an array, and aFlagsToDelete go to the model function as extra parameters.
        /// With lClearOnly set, no rows are sent, only the key and the flag list.
        /// </summary>
        public virtual bool _UpdateSpecData(string cSpecTablePrefix, __Array aFlagsToDelete, __Usual uId, __Usual uKey, bool lClearOnly) {
            string cQuery = "";
            string cDropFunction = "";
            string cRFPQueryType = "";
            string cDataFunction = "";
            string cWhere = "";
            string cGroupAndElementLabel = "";

            // Empty also holds for 0 and an empty string, so such keys are refused as well.
            if ((VulcanRTFuncs.Functions.Empty(uKey))) {
                global::Library.Functions.DebugOutput(new __Usual("ERROR: Empty func no - not updating"));
                return false;
            }

            // Update data types - since model does not have all possible unit types
            if ((this._UpdateModelUsingQueryFunction("SELECT symbol, ifc_unit_enum, ifc_si_unit_name, ifc_si_prefix, derived_unit FROM data_type WHERE ifc_si_unit_name IS NOT NULL or derived_unit IS NOT NULL ORDER BY id, derived_unit IS NULL DESC", new __Array(), "galteNix.galteNix_unit_type", new __Array(), "CreateUnitTypes") == false)) {
                return false;
            }

            // Each variant sets the data source, an optional WHERE clause and the model function,
            // and reduces the prefix to its table family. Sources written as functions, such as
            // get_rfp2(?), take uId as an argument. The others filter with WHERE, for example
            // 'tdb_system' reads tdb_data_system filtered by system_id and joins the tdb_ tables.
            if ((string.Compare(cSpecTablePrefix, "rfp", false) == 0)) {
                cDataFunction = "get_rfp2(?) as data";
                cWhere = "";
                cRFPQueryType = "UpdateOrCreateRFPSpesifications";
            } else if ((string.Compare(cSpecTablePrefix, "standard_rfp", false) == 0)) {
                cDataFunction = "get_rfp2(?) as data";
                cWhere = "";
                cRFPQueryType = "UpdateOrCreateStdRFPSpecifications";
                cSpecTablePrefix = "rfp";
            } else if ((string.Compare(cSpecTablePrefix, "tdb_system", false) == 0)) {
                cDataFunction = "tdb_data_system as data";
                cWhere = "WHERE data.system_id = ?";
                cRFPQueryType = "UpdateOrCreateMidafenSystemSpecifications";
                cSpecTablePrefix = "tdb";
            } else if ((string.Compare(cSpecTablePrefix, "tdb_component", false) == 0)) {
                cDataFunction = "tdb_component_data(?) as data";
                cWhere = "";
                cRFPQueryType = "UpdateOrCreateMidafenComponentSpecifications";
                cSpecTablePrefix = "tdb";
            } else if ((string.Compare(cSpecTablePrefix, "article", false) == 0)) {
                cDataFunction = "article_data as data";
                cWhere = "WHERE data.article_id = ? ";
                cRFPQueryType = "UpdateOrCreateArticleSpesifications";
            } else if ((string.Compare(cSpecTablePrefix, "function_program_level", false) == 0)) {
                cSpecTablePrefix = "function_program";
                cDataFunction = "function_program_data_function_structure as data";
                cWhere = "WHERE data.level_id = ? ";
                cRFPQueryType = "UpdateOrCreateFunctionProgramSpesificationsZone";
            } else if ((string.Compare(cSpecTablePrefix, "function_program_project", false) == 0)) {
                cSpecTablePrefix = "function_program";
                cDataFunction = "function_program_data_project as data";
                cWhere = "WHERE data.project_no = ? ";
                cRFPQueryType = "UpdateOrCreateFunctionProgramSpesificationsProject";
            } else {
                global::Library.Functions.DebugOutput(new __Usual("ERROR: Unsupported table prefix: "), new __Usual(cSpecTablePrefix));
                return false;
            }

            // In SQL, concatenating with NULL yields NULL, so a missing field_label falls back to
            // the field type. A label 'Rating' gives ' - Rating', and a null label with type
            // 'numeric' gives ' (numeric)'.
            cGroupAndElementLabel = " COALESCE(' - ' || field.field_label, ' (' || field.type || ')')";

            // Property names are chosen in this order: the explicit ifc_property_name, then group
            // and element labels, then the group label alone, then the flag name, each
            // non-explicit one followed by the suffix above. Example: flag 'Fire Safety', no IFC
            // names, blank element label, group 'Doors', field label 'Rating' gives set
            // 'Pset_galteNix_Fire_Safety' and property 'Doors - Rating'. get_ifc_value converts
            // numeric data and, through retDataType, also picks the data_type row that supplies
            // the unit columns. Missing text, numeric and logical values become '', 0.0 and FALSE.
            cQuery = "SELECT " + "CASE WHEN ifc_property_name IS NULL THEN COALESCE (ifc_propertyset_name, 'Pset_galteNix_' || replace(flag.name, ' ', '_')) ELSE ifc_propertyset_name END AS pset_name, field.guid as ifd_guid, " + " CASE WHEN ifc_property_name IS NOT NULL THEN ifc_property_name " + "      WHEN length(trim(element.group_element_label)) > 0 THEN COALESCE(g.group_label||' - ','') || element.group_element_label || " + cGroupAndElementLabel + "      WHEN length(trim(g.group_label)) > 0 THEN g.group_label || " + cGroupAndElementLabel + "      ELSE flag.name || " + cGroupAndElementLabel + " END as property_name, " + " field.description as property_desc, " + " field.type as field_type," + " COALESCE (data.text_data, '') as text_data," + " CASE WHEN field.data_type IS NULL THEN COALESCE (data.numeric_data, 0.0) ELSE (get_ifc_value(data.numeric_data, field.data_type)).retValue END as numeric_data , " + " COALESCE (data.logical_data, FALSE) as logical_data, " + " dt.ifc_value_type, dt.ifc_unit_enum, dt.ifc_si_unit_name, dt.ifc_si_prefix, CASE WHEN dt.derived_unit IS NOT NULL THEN dt.symbol ELSE NULL END AS derived_unit_symbol " + " FROM " + cDataFunction + " JOIN XXX_flag flag USING (flag_no)" + " JOIN XXX_group g USING (flag_no, group_no)" + " JOIN XXX_group_element element USING (flag_no, group_no, group_element_no)" + " JOIN XXX_field field USING (flag_no, group_no, group_element_no, field_no)" + " LEFT JOIN data_type dt ON (dt.id = CASE WHEN field.data_type IS NOT NULL THEN (get_ifc_value(data.numeric_data, field.data_type)).retDataType ELSE NULL END) " + cWhere + " ORDER BY 1,2 ";

            cQuery = VulcanRTFuncs.Functions.StrTran(cQuery, "XXX", cSpecTablePrefix);

            // In clear-only mode the query is blanked, so _UpdateModelUsingQueryFunction skips the
            // SQL step.
            if ((lClearOnly == false)) {
                cQuery = cQuery;
            } else {
                cQuery = "";
            }

            // A scalar uKey is passed unchanged, while an array key is wrapped as {"LIST", uKey}.
            // The flag names are always wrapped as {"LIST", aFlagsToDelete}.
            return this._UpdateModelUsingQueryFunction(cQuery, new __Array(uId), "galteNix.galteNix_spec_data", new __Array(((!((VulcanRTFuncs.Functions.IsArray(uKey)))) ? uKey : new __Array("LIST", uKey)), new __Array("LIST", aFlagsToDelete)), cRFPQueryType);
        }

        /// <summary>
        /// Builds the form from the first object's attributes and applies the entered values to
        /// every object. It relies on each object returning its attributes in the same order and
        /// count as the first one, because index j and nCount come from that first read.
        /// </summary>
        public virtual void EditIfcObjects(__Array aObjects) {
            if ((!((VulcanRTFuncs.Functions.Empty(aObjects))))) {
                IfcReader oReader = new IfcRoomReader(__Usual.op_Implicit(this.oProject));
                Torvoza.Galtenix.Classes.IfcRoot oObject = (Torvoza.Galtenix.Classes.IfcRoot)__Usual.ToObject(aObjects[0]);
                __Array aValues = oReader.GetAttributeValues(oObject.ID);

                // when several objects are edited at once, the GlobalId field is read only
                bool lShowGlobalIdField = VulcanRTFuncs.Functions.ALen(aObjects) > 1;

                int i;
                int nCount = (int)VulcanRTFuncs.Functions.ALen(aValues);
                if ((nCount > 0)) {
                    DynamicGUIDrawer oForm = new DynamicGUIDrawer();
                    __Array aFields = new __Array();

                    for (i = 1; (i <= nCount); i++) {
                        // Each attribute row holds the name at column 0, the value at column 1 and
                        // the type name at column 2.
                        VulcanRTFuncs.Functions.AAdd(aFields, aValues[i-1,0]);
                        string cType = (string)aValues[i-1,2];
                        __Usual uVal = aValues[i-1,1];
                        // An INDETERMINATE value is shown as an empty field.
                        if (uVal == (__Usual)"INDETERMINATE") {
                            uVal = "";
                        }
                        GUIElement oElement;
                        // INTEGER gets a 16-wide numeric field with 0 decimals. REAL and NUMBER
                        // get 3 decimals, with the stored value converted to a float. STRING gets
                        // an editable text field, and any other type gets read-only text labelled
                        // with its type name.
                        if ((cType == "xpxINTEGER")) {
                            oElement = new Vo.ProjectLibrary.GUIElementNumeric(16, 0, __Usual._NIL, new Vulcan.VO.Dimension(140, 20));
                        } else if (cType == "xpxREAL" || cType == "xpxNUMBER") {
                            oElement = new Vo.ProjectLibrary.GUIElementNumeric(16, 3, __Usual._NIL, new Vulcan.VO.Dimension(140, 20));
                            uVal = global::Library.Functions.FromDBToFloat(uVal);                            
                        } else if ((cType == "xpxSTRING")) {
                            oElement = new Vo.ProjectLibrary.GUIElementText();
                        } else {
                            oElement = new Vo.ProjectLibrary.GUIElementText(__Usual._NIL, cType);
                            oElement.SetAlwaysReadOnly(true);
                        }
                        if (lShowGlobalIdField && aValues[i - 1, 0] ==(__Usual)"GlobalId") {
                            oElement.SetAlwaysReadOnly(true);
                        }
                        oElement.DefaultVal = uVal;
                        oForm.Add(aValues[i - 1, 0], __Usual.op_Implicit((object)oElement));
                    }

                    DynamicGUIDialog oDialog = new DynamicGUIDialog(this.oProject.ShellWindow, 1, Torvoza.Galtenix.Language.Language.GetLang("LANG_IFC_EDIT_OBJECT"), __Usual.op_Implicit((object)oForm));

                    oDialog.Show(3);
                    // Values are written only when the dialog result is 1; any other result leaves
                    // all objects unchanged.
                    if ((oDialog.Result == 1)) {
                        __Array aNewValues = oDialog.Values;

                        for (i = 1; (i <= (int)VulcanRTFuncs.Functions.ALen(aObjects)); i++) {
                            oObject = (Torvoza.Galtenix.Classes.IfcRoot)__Usual.ToObject(aObjects[i-1]);
                            // Each object's current values are re-read, so only attributes that
                            // differ for that object are written. If A has Name 'Room 1', B has
                            // 'Room 2' and 'Room 2' is entered, only A is updated.
                            aValues = oReader.GetAttributeValues(oObject.ID);
                            int j;
                            for (j = 1; j <= nCount; j++) {
                                if (lShowGlobalIdField && aValues[j - 1, 0] == (__Usual)"GlobalId") {
                                    continue;
                                }
                                if (__Usual.__InexactNotEquals(aValues[j-1, 1], VulcanRTFuncs.Functions.AsString(aNewValues[j-1]))) {
                                    global::Library.Functions.DebugOutput((__Usual)("EditIfcObjects() Object: " + VulcanRTFuncs.Functions.AsString(oObject.ID) + " Updating value of ") + aFields[j-1] + " Old:'" + aValues[j-1, 1] + "' New: '" + VulcanRTFuncs.Functions.AsString(aNewValues[j-1]) + "'");
                                    SetAttributeValue(oObject.ID, (string)(aFields[j-1]), aNewValues[j-1]);
                                    // The in-memory object's Name is kept in step with the model
                                    // so callers see the new name without reloading.
                                    if ((aFields[j-1]== ((__Usual)("Name")))) {
                                        oObject.Name = ((string)((string)aNewValues[j-1]));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With lUpdatePlannedArea, the method sums programmed_sqm over the project's non-deleted
        /// rooms, joined through their level. If the area preference is 'SF', the sum is converted,
        /// so 1000 becomes 92.90304 square meters. Otherwise 0 is sent as the area.
        /// </summary>
        public virtual bool _UpdateProject(bool lUpdatePlannedArea) {
            string cXmlParams = "";
            soltaDex.edmiCOM.QueryResult oResult = default(soltaDex.edmiCOM.QueryResult);

            __VOFloat nArea;

            if ((lUpdatePlannedArea)) {
                SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT sum(programmed_sqm) as programmed_area_gross from room r join room_function_structure f ON (r.level=f.id) where f.project_id = ? and r.deleted is false", new __Array(this.oProject.Number), false);
                if ((oQuery.Success == false)) {
                    global::Library.Functions.DebugOutput(new __Usual("ERROR gettin programmed area"));
                    oQuery.Close();
                    return false;
                }
                nArea = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("programmed_area_gross"));
                if (this.oProject.AppData.GetPreferenceValue("area-unit") == "SF") {
                    // convert square feet to square meter
                    nArea = (__VOFloat)(nArea * nSquereFeetToSquareMeter);
                }
            } else {
                nArea = new __VOFloat(0d, 0, 0);
            }

            // Only the project name and the gross area are sent; UpdateOrCreateProject receives
            // both through this XML.
            cXmlParams = this.oConnection.BuildXMLParams("galteNix.galteNix_project", new __Array(new __Array("name", this.oProject.Name), new __Array("programmed_area_gross", nArea)));
            if ((VulcanRTFuncs.Functions.Empty(cXmlParams))) {
                global::Library.Functions.DebugOutput(new __Usual("ERROR building query"));
                return false;
            }
            oResult = this.oConnection.ExecuteQueryXmlParam("galteNix", "UpdateOrCreateProject", cXmlParams, true);
            return this.oConnection.DebugQueryResult(oResult);
        }

        /// <summary>
        /// Empty rejects a null object before its ID is read.
        /// </summary>
        public virtual bool DeleteIfcObject(Torvoza.Galtenix.Classes.IfcRoot oObject) {
            if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oObject)))) {
                global::Library.Functions.DebugOutput(new __Usual("ERROR - empty object. Unable to delete"));
                return false;
            }
            this.oConnection.ExecuteQuerySimple("galtenix", "DeepDelete", new __Array(oObject.ID), true);
            // The result comes from the connection's success state after the DeepDelete call, not
            // from a returned value.
            return this.oConnection.Success();
        }

        /// <summary>
        /// Works like EditIfcObjects for a single object. Old values are captured when the form is
        /// built, no attribute is locked apart from unknown types, and the dialog has no owner
        /// window.
        /// </summary>
        public virtual void EditIfcObject(Torvoza.Galtenix.Classes.IfcRoot oObject) {
            if ((!((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oObject)))))) {
                IfcReader oReader = new IfcRoomReader(__Usual.op_Implicit(this.oProject));
                __Array aValues = oReader.GetAttributeValues(oObject.ID);
                int i;
                int nCount = (int)VulcanRTFuncs.Functions.ALen(aValues);
                if ((nCount > 0)) {
                    DynamicGUIDrawer oForm = new DynamicGUIDrawer();
                    __Array aFields = new __Array();
                    __Array aOldValues = new __Array();
                    for (i = 1; (i <= nCount); i++) {
                        VulcanRTFuncs.Functions.AAdd(aFields, aValues[i-1,0]);
                        VulcanRTFuncs.Functions.AAdd(aOldValues, aValues[i-1,1]);
                        string cType = (string)aValues[i-1,2];
                        __Usual uVal = aValues[i-1,1];
                        if (uVal == (__Usual)"INDETERMINATE") {
                            uVal = "";
                        }
                        GUIElement oElement;
                        if ((cType == "xpxINTEGER")) {
                            oElement = new Vo.ProjectLibrary.GUIElementNumeric(16, 0, __Usual._NIL, new Vulcan.VO.Dimension(140, 20));
                        } else if (cType == "xpxREAL" || cType == "xpxNUMBER") {
                            oElement = new Vo.ProjectLibrary.GUIElementNumeric(16, 3, __Usual._NIL, new Vulcan.VO.Dimension(140, 20));
                            uVal = global::Library.Functions.FromDBToFloat(uVal);
                        } else if ((cType == "xpxSTRING")) {
                            oElement = new Vo.ProjectLibrary.GUIElementText();
                        } else {
                            oElement = new Vo.ProjectLibrary.GUIElementText(__Usual._NIL, cType);
                            oElement.SetAlwaysReadOnly(true);
                        }
                        oElement.DefaultVal = uVal;
                        oForm.Add(aValues[i - 1, 0], __Usual.op_Implicit((object)oElement));
                    }

                    DynamicGUIDialog oDialog = new DynamicGUIDialog(__Usual._NIL, 1, Torvoza.Galtenix.Language.Language.GetLang("LANG_IFC_EDIT_OBJECT"), __Usual.op_Implicit((object)oForm));

                    oDialog.Show(3);
                    if ((oDialog.Result == 1)) {
                        __Array aNewValues = oDialog.Values;
                        for (i = 1; (i <= nCount); i++) {
                            // The stored value is compared with the entered value converted to a
                            // string, so only fields whose text changed are written.
                            if (!(aOldValues[i-1] == (__Usual)VulcanRTFuncs.Functions.AsString(aNewValues[i-1])))
                            {
                                this.SetAttributeValue(oObject.ID, (string)(aFields[i-1]), aNewValues[i-1]);
                            }
                        }
                    }
                }
            }
        }
        

        /// <summary>
        /// Sends one SetAttribValue call per attribute and returns nothing, so each edit method
        /// issues one call for every changed field.
        /// </summary>
        public virtual void SetAttributeValue(int nInstanceID, string cAttributeName, __Usual uValue) {
            this.oConnection.ExecuteQuerySimple("galtenix", "SetAttribValue", new __Array(nInstanceID, cAttributeName, uValue), true);
        }
    }
}
