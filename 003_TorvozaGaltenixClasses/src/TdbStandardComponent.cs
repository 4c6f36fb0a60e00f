/*
 * Represents a standard component: a catalog entry whose data, classifications and files can be
 * shared by the project components that point at it. Load fills it from a given query or runs its
 * own by ID. Save inserts, deletes or updates its row depending on the new, deleted and changed
 * flags. Copy saves a new entry and then copies specification data and classification links into
 * it, while CopySpesificationFromComponent and MoveFilesFromComponent pull data and file links
 * from a project component. Classifications and Occurrences query the database on every read.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Languages;

namespace Torvoza.Galtenix.Classes {
    using Language = Languages.Language;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbStandardComponent : TdbAbstractComponent {

        /// <summary>
        /// Loads this entry's classification links, joined with their catalog rows and ordered by
        /// code. A failed query gives an empty array. A row that fails to load shows an error and
        /// stops the loop, so the result holds only the rows read before it.
        /// </summary>
        public virtual __Array Classifications {
            get {
                __Array rRes;
                SQLQuery oRec;
                TdbStandardComponentClassification oComp;
                __Array a = new __Array(new __Usual[0]);

                oRec = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_standard_component_classification JOIN " +
                    "tdb_component_classification USING (classification) " +
                    "WHERE standard_component =? " +
                    "ORDER BY classification", new __Array(new __Usual[] { nID }), false);

                if (!oRec.Success) {
                    oRec.Close();
                    return new __Array(new __Usual[0]);
                }

                while (!oRec.EOF) {
                    // Each link is created with the standard component ID of its own row, which
                    // the WHERE clause makes equal to this entry's ID.
                    oComp = new TdbStandardComponentClassification((int)oRec.FieldGetByName("standard_component"), oProject);
                    if (!oComp.Load(oRec)) {
                        new ErrorBox(__Usual._NIL, "ERROR: Unable to load std component classification. TdbStandardComponent:Classifications").Show();
                        break;
                    }

                    VulcanRTFuncs.Functions.AAdd(a, __Usual.op_Implicit(oComp));

                    oRec.Skip(1);

                }

                rRes = a;
                return rRes;
            }
        }

        public TdbStandardComponent(int nId, Project oProject) : base(nId, oProject) {
        }

        /// <summary>
        /// The arguments are not used. Save must run before the two copies below, because both
        /// write rows under oRec.ID.
        /// </summary>
        public override DBRecord Copy(params __Usual[] args) {
            TdbStandardComponent oRec = new TdbStandardComponent(0, oProject);
            SQLQuery oQ;

            oRec.Name = cName;
            oRec.Description = cDescription;
            oRec.ManufacturerName = cManufacturerName;
            oRec.ManufacturerId = nManufacturerId;
            oRec.SupplierName = cSupplierName;
            oRec.SupplierId = nSupplierId;
            oRec.ProductName = cProductName;
            oRec.AlternativeNo = cAlternativeNo;

            oRec.HasChanged = true;
            oRec.Editable = true;
            oRec.Save();
            // Called on the copy with this entry's ID, so specification data flows from this entry
            // into the copy.
            oRec.CopySpesificationFrom(nID);

            // Copies every classification link of this entry to the copy in one statement; its
            // result is not checked.
            oQ = new SQLQuery(oProject.Connection, "INSERT INTO tdb_standard_component_classification (standard_component, classification) SELECT ?, classification FROM tdb_standard_component_classification WHERE standard_component = ?", new __Array(new __Usual[] { oRec.ID, ID }), false);
            oQ.Close();

            return oRec;
        }

        /// <summary>
        /// Copies specification data from entry nFromId into this one through a database function
        /// and returns whether the query succeeded.
        /// </summary>
        public virtual bool CopySpesificationFrom(int nFromId) {

            if (VulcanRTFuncs.Functions.Empty(nFromId)) {
                global::Library.Functions.DebugOutput("ERROR: Unable to copy spec from empty id");
                return false;
            }

            // Copying from itself is refused with a message, but the method still returns true.
            if (nFromId == nID) {
                new InfoBox(__Usual._NIL, Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_UNABLE_TO_COPY_SPESIFICATION_FROM_SELF")).Show(3);
                return true;
            }

            SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT tdb_copy_standard_component_spesification(?,?)",
                new __Array(new __Usual[] { nFromId, nID }), false);

            bool lRes = oQuery.Success;

            oQuery.Close();

            return lRes;
        }

        /// <summary>
        /// Appends to this entry every data row that tdb_component_data returns for the given
        /// component, keeping the field, element, group and flag numbers. Rows this entry already
        /// has are not removed first, and both IDs must be non-empty.
        /// </summary>
        public virtual bool CopySpesificationFromComponent(TdbComponent oComp) {

            if (VulcanRTFuncs.Functions.Empty(nID) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oComp))) {
                global::Library.Functions.DebugOutput("ERROR: empty comp or id: ", __Usual.op_Implicit(oComp), nID);
                return false;
            }

            SQLQuery oQuery = new SQLQuery(oProject.Connection, "INSERT INTO tdb_data_standard_component(standard_component_id, " +
                "field_no, group_element_no, group_no, flag_no, text_data, numeric_data, logical_data) " +
                "SELECT ?, dFrom.field_no, dFrom.group_element_no, " +
                "dFrom.group_no, dFrom.flag_no, dFrom.text_data, dFrom.numeric_data, " +
                "dFrom.logical_data " +
                "FROM tdb_component_data(?) dFrom", new __Array(new __Usual[] { nID, oComp.ID }), false);

            bool lRes = oQuery.Success;

            oQuery.Close();

            return lRes;
        }

        /// <summary>
        /// When no query is given, Load runs its own by ID, adding supplier and manufacturer names
        /// and organization numbers, and closes it afterwards. A query passed in is left open for
        /// the caller. lRes only marks that ownership, because Load returns true whenever it gets
        /// past the query step.
        /// </summary>
        public override bool Load(SQLQuery oQuery) {
            bool lRes = false;

            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery))) {
                oQuery = new SQLQuery(oProject.Connection, " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no " +
                    " FROM tdb_standard_component c " +
                    "LEFT JOIN supplier sup ON sup.supplier_id=c.supplier " +
                    "LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
                    " WHERE TRUE " +
                    " AND c.id = ? ", new __Array(new __Usual[] { ID }), false);
                if (!oQuery.Success) {
                    oQuery.Close();
                    return false;
                }
                lRes = true;
            }

            // Fields are read only when a row is present. With no row, the values stay as they
            // were, yet Load still returns true.
            if (!oQuery.EOF) {
                base.Load(oQuery);
            }

            // Editing is allowed when the user's TdbRights value is 2 or lower, whether or not a
            // row was read.
            if ((int)oProject.User.TdbRights <= 2) {
                lEditable = true;
            } else {
                lEditable = false;
            }

            if (lRes) {
                oQuery.Close();
            }

            // Loading clears the changed flag, so values just read are not written back by the
            // next Save.
            lHasChanged = false;
            return true;
        }

        /// <summary>
        /// The arguments are ignored. The file record starts with ID 0, belongs to this entry and
        /// uses the project's file service manager.
        /// </summary>
        public override FileRecord NewFile(params __Usual[] args) {
            TdbFileStandardComponent rRes = new TdbFileStandardComponent(0, this, oProject);
            FileServiceManager oFS = oProject.FileServiceManager;
            rRes.FileServiceManager = oFS;
            return rRes;
        }

        public override __Array GetFiles(params __Usual[] args) {
            return new GetTdbFilesForStandardComponentManager(this, oProject) { TdbItem = this }.GetFiles();
        }

        /// <summary>
        /// Moves file links from a project component to this entry. The links are copied first, and
        /// the component's own links are deleted only if the copy succeeded, so a failed copy
        /// leaves them in place. The result is the success of the last query run.
        /// </summary>
        public virtual bool MoveFilesFromComponent(TdbComponent oComp) {

            if (VulcanRTFuncs.Functions.Empty(nID) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oComp))) {
                global::Library.Functions.DebugOutput("ERROR: empty comp or id: ", __Usual.op_Implicit(oComp), nID);
                return false;
            }

            SQLQuery oQuery = new SQLQuery(oProject.Connection, "INSERT INTO tdb_standard_component_file_map(fileid, component_id) SELECT dFrom.fileid, ? " +
                "FROM tdb_component_file_map dFrom WHERE dFrom.component_id = ?", new __Array(new __Usual[] { nID, oComp.ID }), false);
            bool lRes = oQuery.Success;
            oQuery.Close();

            if (lRes) {

                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM tdb_component_file_map WHERE component_id =? ", new __Array(new __Usual[] { oComp.ID }), false);
                lRes = oQuery.Success;
                oQuery.Close();

            }

            return lRes;
        }

        /// <summary>
        /// Logs the requested name together with this object and answers an empty string.
        /// </summary>
        public virtual __Usual NoIvarGet(params __Usual[] args) {
            __Usual sSym = default(__Usual);
            if (args != null && args.Length > 0) {
                sSym = args[0];
            }
            global::Library.Functions.DebugOutput("ERROR - NoIvarGet", sSym, __Usual.op_Implicit(this));
            return "";
        }

        /// <summary>
        /// Lists the project components that use this entry, ordered by component number. Each
        /// component is loaded from one row that already carries its classification, system
        /// location, room, contract, supplier and manufacturer names, plus the standard entry's
        /// details. The inner joins leave out components with no matching system or classification
        /// row. Failures are handled as in Classifications.
        /// </summary>
        public override __Array Occurrences {
            get {

                __Array rRes;
                SQLQuery oRec;
                TdbComponent oComp;
                __Array a = new __Array(new __Usual[0]);

                // document_count adds a component's own file links to those of its standard
                // component. The full outer join with COALESCE counts one side even when the other
                // is missing: for example, 2 own files and 3 standard files give 5. A component
                // with neither kind of file gets no count.
                oRec = new SQLQuery(oProject.Connection, " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, " +

                    " std.name AS std_name, " +
                    "std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, " +
                    "std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, " +
                    "std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " +
                    " FROM tdb_component c " +
                    "JOIN tdb_system sys ON (c.system = sys.id) " +
                    " LEFT JOIN room r ON (r.id=c.room_id) " +
                    "LEFT JOIN supplier sup ON sup.supplier_id=c.supplier " +
                    "LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
                    "LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
                    "LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id " +
                    "LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier " +
                    "LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer " +
                    "LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) " +
                    "AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m " +
                    "GROUP BY 1) AS unique_files " +
                    "FULL OUTER JOIN " +
                    "(SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp " +
                    "JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) " +
                    "GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl " +
                    " WHERE (cl.classification=c.classification) " +
                    " AND c.standard_component_id =? " +
                    "ORDER BY c.component_number", new __Array(new __Usual[] { ID }), false);

                if (!oRec.Success) {
                    oRec.Close();
                    return new __Array(new __Usual[0]);
                }

                while (!oRec.EOF) {

                    oComp = new TdbComponent((int)oRec.FieldGetByName("id"), oProject);
                    if (!oComp.Load(oRec)) {
                        new ErrorBox(__Usual._NIL, "ERROR: Unable to load component. TdbStandardComponent:Occurrences").Show();
                        break;
                    }
                    VulcanRTFuncs.Functions.AAdd(a, __Usual.op_Implicit(oComp));

                    oRec.Skip(1);

                }

                rRes = a;
                return rRes;
            }
        }

        /// <summary>
        /// Acts on the record state. A new entry gets its ID from the sequence before the insert, a
        /// deleted entry is removed by ID, and otherwise an update runs only when something
        /// changed. Any failed query returns false and leaves the flags as they were.
        /// </summary>
        public override bool Save() {
            SQLQuery oQuery;

            if (lNew) {
                oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "tdb_standard_component_id_seq" }));
                if (!oQuery.Success) {
                    oQuery.Close();
                    return false;
                }
                nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
                oQuery.Close();

                oQuery = new SQLQuery(oProject.Connection, "INSERT INTO tdb_standard_component (id, name, description, manufacturer, supplier, product_name, alternative_no) " +
                    "VALUES (?,?,?,?,?,?,?)",
                    new __Array(new __Usual[] { nID, cName, cDescription, nManufacturerId, nSupplierId, cProductName, cAlternativeNo }),
                    new __Array(new __Usual[] { false, true, true, true, true, true, true }));

                if (!oQuery.Success) {
                    oQuery.Close();
                    return false;
                }

                // Clearing lNew makes the next Save update this row instead of inserting another
                // one.
                lNew = false;

                oQuery.Close();

                return true;

            } else {

                // A deleted entry is removed even if it also has changes, and no update runs.
                if (lDeleted) {
                    oQuery = new SQLQuery(oProject.Connection, "DELETE FROM tdb_standard_component WHERE id = ?",
                        new __Array(new __Usual[] { nID }), false);

                    if (!oQuery.Success) {
                        oQuery.Close();
                        return false;
                    }

                    oQuery.Close();

                    return true;

                } else {

                    if (lHasChanged) {
                        oQuery = new SQLQuery(oProject.Connection, "UPDATE tdb_standard_component SET name=?, description=?, manufacturer=?, supplier=?, product_name=?, alternative_no=? WHERE id = ?",
                            new __Array(new __Usual[] { cName, cDescription, nManufacturerId, nSupplierId, cProductName, cAlternativeNo, nID }),
                            new __Array(new __Usual[] { true, true, true, true, true, true, false }));

                        if (!oQuery.Success) {
                            oQuery.Close();
                            return false;
                        } else {
                            // The flag is cleared only after a successful update, so after a
                            // failure the next Save tries the update again.
                            lHasChanged = false;
                        }
                        oQuery.Close();
                    }

                    return true;

                }

            }
        }
    }

}
