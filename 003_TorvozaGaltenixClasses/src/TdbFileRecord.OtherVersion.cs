/*
 * Keeps a stored document in step with the database: its contract, the folders it sits in and the
 * systems and components it is attached to. Load reads the file row, the contract text and an edit
 * permission flag, and LoadMaps fills the current folder and item arrays from the mapping tables.
 * Callers stage changes through the Folders and TdbItems setters, which write to separate incoming
 * arrays. Save then compares the incoming arrays with the current ones inside one transaction,
 * inserts and deletes mapping rows, and only then adopts the incoming arrays. Delete and Save both
 * first check that the file row still exists.
 */
using System;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Vulcan;
using SQLQuery = Vo.Library.SQLQuery;

public class TdbFileRecord : FileRecord
{
    protected string cFilePath; // Used when uploading file

    /// <summary>
    /// aFolders and aTdbItems hold what was last loaded or saved. The matching In arrays hold
    /// staged replacements, which Save compares against them and adopts only when every write
    /// succeeds.
    /// </summary>
    protected __Array aFolders; // Array (Folder[])
    protected __Array aFoldersIn; // Array (Folder[]) - New folder array
    protected __Array aTdbItems; // Array (TdbItem[])
    protected __Array aTdbItemsIn; // Array (TdbItem[]) - New item array

    /// <summary>
    /// Set by the Folders and TdbItems accessors so that Save knows which mapping tables to
    /// rewrite. lHasChanged is separate and covers only the tdb_file row.
    /// </summary>
    protected bool lFolderHasChanged;
    protected bool lItemsHasChanged;

    protected string cContractNo;
    /// <summary>
    /// Filled only by Load, from the contract number and name joined with ' - ', for example "12 -
    /// Electrical"; there is no setter.
    /// </summary>
    protected string cContractText;

    /// <summary>
    /// If StrEquals reports the new value equal to the current one, lHasChanged is left as it is,
    /// so Save skips the UPDATE of tdb_file.
    /// </summary>
    public virtual string ContractNo
    {
        get
        {
            return this.cContractNo;
        }
        set
        {
            if (!Library.Functions.StrEquals(value, this.cContractNo))
            {
                this.cContractNo = value;
                this.lHasChanged = true;
            }
        }
    }

    /// <summary>
    /// Refuses read-only records and records whose row is gone, and sets lDeletedFailed so that
    /// Save can report the failure. Otherwise it loads the mappings and, for widely linked files,
    /// asks the user to confirm before base.Delete runs.
    /// </summary>
    public override void Delete()
    {
        if (this.lReadOnly)
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_DELETE"), Language.GetLang("LANG_MIDAFEN_ERROR_DELETE_FILE_NO_RIGHTS"), (Vulcan.VO.Window) this.oProject.ShellWindow);
            this.lDeletedFailed = true;
            return;
        }
        if (this.AssertFileExists() != true)
        {
            this.lDeletedFailed = true;
            return;
        }
        this.LoadMaps();
        // LoadMaps must run first because the counts come from aFolders and aTdbItems. For
        // example, one folder with three items triggers the prompt, while one folder with one item
        // goes straight to base.Delete.
        if (VulcanRTFuncs.Functions.ALen(this.aFolders) > 1u | VulcanRTFuncs.Functions.ALen(this.aTdbItems) > 1u)
        {
            // The item count is the first merge value and the folder count the second. Answering
            // no counts as a refused delete.
            if (!Library.Functions.YesNoWarningBox(Language.GetLang("LANG_DELETE"), Library.Functions.StringMergeArray(Language.GetLang("LANG_MIDAFEN_DELETE_ATTACHED_FILE_WARNING"), new __Array(new __Usual[]
            {
                (__Usual) VulcanRTFuncs.Functions.ALen(this.aTdbItems),
                (__Usual) VulcanRTFuncs.Functions.ALen(this.aFolders)
            })), (Vulcan.VO.Window) this.oProject.ShellWindow))
            {
                this.lDeletedFailed = true;
                return;
            }
        }
        base.Delete();
    }

    public virtual string ContractText
    {
        get
        {
            return this.cContractText;
        }
    }

    /// <summary>
    /// When no query is passed, builds its own query for this file ID. Only a query built here is
    /// closed here; a query from the caller stays open, so the caller can keep using it.
    /// </summary>
    public override bool Load(SQLQuery oQuery)
    {
        bool lOwnQuery = false;
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
        {
            lOwnQuery = true;
            cSQLConnection oConnection = this.oProject.Connection;
            // The first placeholder takes the project number, as the second argument of
            // can_user_edit_in_tdb_contract; the second placeholder takes the file ID.
            string cSQL = "SELECT * , can_user_edit_in_tdb_contract(t.contract_no, ?) AS editable, contr.no as contract_no, contr.no || ' - ' || contr.name as contract_text FROM tdb_file t LEFT JOIN users u on (t.uploaded_by=u.username) LEFT JOIN tdb_contract contr ON (t.contract_no=contr.no AND t.project_id=contr.project_id) WHERE fileid =?";
            __Usual[] array = new __Usual[2];
            array[0] = this.oProject.Number;
            array[1] = this.nID;
            oQuery = new SQLQuery(oConnection, cSQL, new __Array(array), false);
            if (!oQuery.Success)
            {
                ((CSQLQuery) oQuery).Close();
                return false;
            }
        }
        // base.Load reads the common file columns from the current row. The contract and editable
        // columns are read afterwards from the same row.
        if (base.Load(oQuery))
        {
            this.cContractNo = Library.Functions.FromDBToString(((CSQLQuery) oQuery).FieldGetByName("contract_no"));
            this.cContractText = Library.Functions.FromDBToString(((CSQLQuery) oQuery).FieldGetByName("contract_text"));
            // Any editable value that FromDBToLogic does not turn into true makes the record
            // read-only. A read-only record has its delete refused, and Save returns true for it
            // without writing anything.
            this.lReadOnly = (Library.Functions.FromDBToLogic(((CSQLQuery) oQuery).FieldGetByName("editable")) != true);
            if (this.lReadOnly)
            {
                this.nOverlayIconIndex = 2;
            }
            // Cleared because the fields now mirror the database row, so a Save straight after
            // Load writes nothing to tdb_file.
            this.lHasChanged = false;
            if (lOwnQuery)
            {
                ((CSQLQuery) oQuery).Close();
            }
            return true;
        }
        if (lOwnQuery)
        {
            ((CSQLQuery) oQuery).Close();
        }
        return false;
    }

    /// <summary>
    /// The getter returns the loaded array, not the staged one, so reading back after a set still
    /// gives the old folders until Save succeeds. Setting an empty array makes the next Save delete
    /// the file.
    /// </summary>
    public virtual __Array Folders
    {
        get
        {
            return this.aFolders;
        }
        set
        {
            this.aFoldersIn = value;
            this.lFolderHasChanged = true;
        }
    }

    /// <summary>
    /// Rebuilds aTdbItems from three queries and then aFolders from a fourth, each filtered by
    /// project number and this file ID. The items come in this order: components linked directly
    /// through tdb_component_file_map, then systems through tdb_system_file_map, then components
    /// whose standard component is linked through tdb_standard_component_file_map. The combined
    /// list is sorted afterwards with a codeblock.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[0])]
    public virtual void LoadMaps(params __Usual[] p)
    {
        __Array oArray = new __Array(new __Usual[0]);
        TdbManager oManager = (TdbManager) this.oProject.TdbManager;
        cSQLConnection oConnection = this.oProject.Connection;
        string cSQL = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " 
        + " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " 
        + " LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), " 
        + " tdb_component_classification cl , tdb_component_file_map file " 
        + " WHERE (cl.classification=c.classification) " 
        + " AND file.component_id = c.id AND c.project_id = ? AND file.fileid = ? " 
        + " ORDER BY component_number";
        __Usual[] array = new __Usual[2];
        array[0] = this.oProject.Number;
        array[1] = this.nID;
        SQLQuery oQuery = new SQLQuery(oConnection, cSQL, new __Array(array), false);
        // A failed query adds nothing and is still closed, so aTdbItems can come out shorter
        // without any message.
        if (oQuery.Success)
        {
            while (!((CSQLQuery) oQuery).EOF)
            {
                TdbComponent oDBItem = new TdbComponent((int) ((CSQLQuery) oQuery).FieldGetByName("id"), this.oProject);
                // If a component fails to load, an error box is shown and this loop stops. Items
                // gathered before the failure are kept.
                if (oDBItem.Load(oQuery) != true)
                {
                    __Usual[] array2 = new __Usual[2];
                    array2[0] = __Usual._NIL;
                    array2[1] = "ERROR: Unable to load component.";
                    ((Vulcan.VO.TextBox) new Vulcan.VO.ErrorBox(array2)).Show();
                    break;
                }
                VulcanRTFuncs.Functions.AAdd(oArray, __Usual.op_Implicit(oDBItem));
                ((CSQLQuery) oQuery).Skip(1);
            }
        }
        ((CSQLQuery) oQuery).Close();
        oConnection = this.oProject.Connection;
        cSQL = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count " 
        + " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " 
        + " LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) , tdb_system_file_map file " 
        + " WHERE t.project_id=? " 
        + " AND file.system_id = t.id AND file.fileid = ? " 
        + " ORDER BY system_number ";
        __Usual[] array3 = new __Usual[2];
        array3[0] = this.oProject.Number;
        array3[1] = this.nID;
        SQLQuery oQuery2 = new SQLQuery(oConnection, cSQL, new __Array(array3), false);
        if (oQuery2.Success)
        {
            while (!((CSQLQuery) oQuery2).EOF)
            {
                // CreateSystem builds the system from the current row. An empty result ends this
                // loop without a message.
                TdbSystem oDBItem2 = oManager.CreateSystem(oQuery2);
                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDBItem2)))
                {
                    break;
                }
                VulcanRTFuncs.Functions.AAdd(oArray, __Usual.op_Implicit(oDBItem2));
                ((CSQLQuery) oQuery2).Skip(1);
            }
        }
        ((CSQLQuery) oQuery2).Close();
        oConnection = this.oProject.Connection;
        cSQL = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " 
        + " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " 
        + " LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), " 
        + " tdb_component_classification cl , tdb_standard_component_file_map file " 
        + " WHERE (cl.classification=c.classification) " 
        + " AND file.component_id = c.standard_component_id AND c.project_id = ? AND file.fileid = ? " 
        + " ORDER BY component_number";
        __Usual[] array4 = new __Usual[2];
        array4[0] = this.oProject.Number;
        array4[1] = this.nID;
        oQuery2 = new SQLQuery(oConnection, cSQL, new __Array(array4), false);
        if (oQuery2.Success)
        {
            while (!((CSQLQuery) oQuery2).EOF)
            {
                TdbComponent oDBItem = new TdbComponent((int) ((CSQLQuery) oQuery2).FieldGetByName("id"), this.oProject);
                if (oDBItem.Load(oQuery2) != true)
                {
                    __Usual[] array5 = new __Usual[2];
                    array5[0] = __Usual._NIL;
                    array5[1] = "ERROR: Unable to load component.";
                    ((Vulcan.VO.TextBox) new Vulcan.VO.ErrorBox(array5)).Show();
                    break;
                }
                // These components reach the file only through their standard component, so they
                // are marked not editable whatever their editable column says.
                oDBItem.Editable = false;
                VulcanRTFuncs.Functions.AAdd(oArray, __Usual.op_Implicit(oDBItem));
                ((CSQLQuery) oQuery2).Skip(1);
            }
        }
        ((CSQLQuery) oQuery2).Close();
        __Usual[] array6 = new __Usual[4];
        array6[0] = (__Usual) oArray;
        array6[1] = __Usual._NIL;
        array6[2] = __Usual._NIL;
        array6[3] = (__Usual) (Codeblock) new Codeblocks.bq();
        VulcanRTFuncs.Functions.ASort(array6);
        // Assigned before the folder query runs. If that query fails, the new items are kept next
        // to the previous aFolders.
        this.aTdbItems = oArray;

        oArray = new __Array(new __Usual[0]);
        oConnection = this.oProject.Connection;
        // Selects only folders of this project that have a tdb_folder_file_map row for this file.
        // Each row is resolved through the manager's GetFolder by its folder_id.
        cSQL = "SELECT * FROM tdb_file_folder folder WHERE folder.project_id = ? AND EXISTS (SELECT * FROM tdb_folder_file_map map WHERE map.folder_id = folder.folder_id AND map.fileid = ?) ORDER BY parent_folder, name";
        __Usual[] array7 = new __Usual[2];
        array7[0] = this.oProject.Number;
        array7[1] = this.nID;
        oQuery2 = new SQLQuery(oConnection, cSQL, new __Array(array7), false);
        if (oQuery2.Success != true)
        {
            ((CSQLQuery) oQuery2).Close();
            return;
        }
        while (!((CSQLQuery) oQuery2).EOF)
        {
            VulcanRTFuncs.Functions.AAdd(oArray, __Usual.op_Implicit(oManager.GetFolder(Library.Functions.FromDBToDword(((CSQLQuery) oQuery2).FieldGetByName("folder_id")))));
            ((CSQLQuery) oQuery2).Skip(1);
        }
        this.aFolders = oArray;
    }

    /// <summary>
    /// Returns false when the query fails and when no tdb_file row has this ID. Only the second
    /// case shows an error box.
    /// </summary>
    public virtual bool AssertFileExists()
    {
        SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT fileid FROM tdb_file WHERE fileid=?", new __Array(new __Usual[]
        {
            this.nID
        }), false);
        if (oQuery.Success != true)
        {
            ((CSQLQuery) oQuery).Close();
            return false;
        }
        if (((int) ((CSQLQuery) oQuery).RowCount) == 0)
        {
            ((CSQLQuery) oQuery).Close();
            Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_DATA_DELETED"), (Vulcan.VO.Window) null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The order of the checks matters. An empty staged folder list turns the save into a delete,
    /// and an earlier failed delete aborts. Nothing to do, or a read-only record, returns true.
    /// Finally the row's existence is checked before any transaction is opened. All writes run in
    /// that one transaction: each failure path rolls back and ends it, and only full success
    /// commits.
    /// </summary>
    public override bool Save()
    {
        // A single holder object carries the current folder or item to the codeblocks used by the
        // AScan calls below.
        dr folder = new dr();
        // A file has to stay in at least one folder. For example, setting Folders to an empty
        // array makes Save delete the record and return true, unless the delete was refused.
        if (this.lFolderHasChanged && VulcanRTFuncs.Functions.ALen(this.aFoldersIn) == 0u)
        {
            this.Delete();
            return !this.lDeletedFailed;
        }
        if (this.lDeletedFailed)
        {
            return false;
        }
        // A read-only record reports success here even with pending changes, so staged values are
        // neither written nor cleared.
        if ((!this.lHasChanged && !this.lItemsHasChanged && !this.lFolderHasChanged && !this.lDeleted && !this.lNew) || this.lReadOnly)
        {
            return true;
        }
        if (this.AssertFileExists() != true)
        {
            return false;
        }
        // Started only after every early return above, so those returns never leave a transaction
        // open.
        this.oProject.Connection.BeginTransaction();
        // lHasChanged covers the tdb_file columns such as contract, name, type and description,
        // and the UPDATE rewrites all of them at once.
        if (this.lHasChanged)
        {
            cSQLConnection oConnection = this.oProject.Connection;
            string cSQL = "UPDATE tdb_file SET project_id=?, contract_no=?, document_name=?, document_type=?, description=? WHERE fileid=?";
            __Usual[] array = new __Usual[6];
            array[0] = this.oProject.Number;
            array[1] = this.cContractNo;
            array[2] = this.cName;
            array[3] = this.cDocType;
            array[4] = this.cDescription;
            array[5] = this.nID;
            SQLQuery oQuery = new SQLQuery(oConnection, cSQL, new __Array(array), new __Array(new __Usual[]
            {
                true,
                true,
                false,
                false,
                false,
                false
            }));
            if (oQuery.Success != true)
            {
                ((CSQLQuery) oQuery).Close();
                // Rollback and EndTransaction run while the argument array is being built, before
                // DebugOutput is called, so the transaction is closed on this path whatever
                // DebugOutput does.
                Library.Functions.DebugOutput(new __Usual[]
                {
                    "ERROR: Save failed",
                    this.oProject.Connection.Rollback(),
                    this.oProject.Connection.EndTransaction()
                });
                return false;
            }
            ((CSQLQuery) oQuery).Close();
        }
        else if (this.lDeletedFailed)
        {
            Library.Functions.DebugOutput(new __Usual[]
            {
                "ERROR: Save (delete) failed",
                this.oProject.Connection.Rollback(),
                this.oProject.Connection.EndTransaction()
            });
            return false;
        }
        if (this.lFolderHasChanged)
        {
            uint uLen = VulcanRTFuncs.Functions.ALen(this.aFoldersIn);
            // Empty staged folders are already sent to Delete at the top of Save, so this is a
            // second guard.
            if (uLen == 0u)
            {
                Library.Functions.DebugOutput(new __Usual[]
                {
                    "ERROR: Uploading file with no folders! Abort",
                    this.oProject.Connection.Rollback(),
                    this.oProject.Connection.EndTransaction()
                });
                return false;
            }

            // First pass: each staged folder for which AScan finds no match in aFolders, shown by
            // a result of 0, gets a new map row whose document_name is copied from tdb_file by a
            // subselect. AScan positions start at 1, so the loop counts from 1 and reads element n
            // - 1.
            for (uint n = 1u; n <= uLen; n += 1u)
            {
                folder.oFolder = (TdbFolder) __Usual.ToObject(this.aFoldersIn.__GetElement((int) n - 1));
                if (VulcanRTFuncs.Functions.AScan(new __Usual[]
                {
                    this.aFolders,
                    (__Usual) (Codeblock) new Codeblocks.br(folder)
                }) == 0u)
                {
                    cSQLConnection oConnection = this.oProject.Connection;
                    string cSQL = "INSERT INTO tdb_folder_file_map (fileid, document_name, folder_id) VALUES (?,(select document_name from tdb_file where fileid=?),?)";
                    __Usual[] array2 = new __Usual[3];
                    array2[0] = this.nID;
                    array2[1] = this.nID;
                    array2[2] = ((DBRecord) folder.oFolder).ID;
                    SQLQuery oQuery = new SQLQuery(oConnection, cSQL, new __Array(array2), false);
                    if (oQuery.Success != true)
                    {
                        ((CSQLQuery) oQuery).Close();
                        Library.Functions.DebugOutput(new __Usual[]
                        {
                            "ERROR: Rollback success: ",
                            this.oProject.Connection.Rollback(),
                            this.oProject.Connection.EndTransaction()
                        });
                        return false;
                    }
                    ((CSQLQuery) oQuery).Close();
                }
            }
            uLen = VulcanRTFuncs.Functions.ALen(this.aFolders);

            // Second pass, the reverse: each loaded folder with no match among the staged ones
            // loses its map row. For example, with loaded {A, B} and staged {B, C}, if only B
            // matches across the arrays, C is inserted, A is deleted and B is left alone.
            for (uint n = 1u; n <= uLen; n += 1u)
            {
                folder.oFolder = (TdbFolder) __Usual.ToObject(this.aFolders.__GetElement((int) n - 1));
                if (VulcanRTFuncs.Functions.AScan(new __Usual[]
                {
                    this.aFoldersIn,
                    (__Usual) (Codeblock) new Codeblocks.bs(folder)
                }) == 0u)
                {
                    cSQLConnection oConnection = this.oProject.Connection;
                    string cSQL = "DELETE FROM tdb_folder_file_map WHERE folder_id=? and fileid=?";
                    __Usual[] array3 = new __Usual[2];
                    array3[0] = ((DBRecord) folder.oFolder).ID;
                    array3[1] = this.nID;
                    SQLQuery oQuery = new SQLQuery(oConnection, cSQL, new __Array(array3), false);
                    if (oQuery.Success != true)
                    {
                        ((CSQLQuery) oQuery).Close();
                        Library.Functions.DebugOutput(new __Usual[]
                        {
                            "ERROR: Rollback success: ",
                            this.oProject.Connection.Rollback(),
                            this.oProject.Connection.EndTransaction()
                        });
                        return false;
                    }
                    ((CSQLQuery) oQuery).Close();
                }
            }
        }
        // Items are synced through each item's own file record. NewFile supplies it, and
        // _InsertInFileMap or _DeleteInFileMap writes or removes the map row for this file ID. An
        // item whose NewFile result is empty is skipped without failing the save.
        if (this.lItemsHasChanged)
        {
            uint uLen = VulcanRTFuncs.Functions.ALen(this.aTdbItemsIn);
            for (uint n = 1u; n <= uLen; n += 1u)
            {
                folder.oDbItem = (DBItem) __Usual.ToObject(this.aTdbItemsIn.__GetElement((int) n - 1));
                if (VulcanRTFuncs.Functions.AScan(new __Usual[]
                {
                    this.aTdbItems,
                    (__Usual) (Codeblock) new Codeblocks.bt(folder)
                }) == 0u)
                {
                    FileRecord oFile = folder.oDbItem.NewFile();
                    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFile)))
                    {
                        if (oFile._InsertInFileMap(this.nID) != true)
                        {
                            // This failure path rolls back and ends the transaction but writes no
                            // debug message.
                            this.oProject.Connection.Rollback();
                            this.oProject.Connection.EndTransaction();
                            return false;
                        }
                    }
                }
            }
            uLen = VulcanRTFuncs.Functions.ALen(this.aTdbItems);
            for (uint n = 1u; n <= uLen; n += 1u)
            {
                folder.oDbItem = (DBItem) __Usual.ToObject(this.aTdbItems.__GetElement((int) n - 1));
                if (VulcanRTFuncs.Functions.AScan(new __Usual[]
                {
                    this.aTdbItemsIn,
                    (__Usual) (Codeblock) new Codeblocks.bu(folder)
                }) == 0u)
                {
                    FileRecord oFile = folder.oDbItem.NewFile();
                    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFile)))
                    {
                        if (oFile._DeleteInFileMap(this.nID) != true)
                        {
                            this.oProject.Connection.Rollback();
                            this.oProject.Connection.EndTransaction();
                            return false;
                        }
                    }
                }
            }
        }
        // The staged arrays are adopted only after every write has succeeded. On failure the
        // previous arrays and flags remain, so a retry compares the same way.
        this.lHasChanged = false;
        if (this.lFolderHasChanged)
        {
            this.lFolderHasChanged = false;
            this.aFolders = this.aFoldersIn;
            // Unlike aFoldersIn, aTdbItemsIn is not cleared below and keeps referring to the
            // adopted array.
            this.aFoldersIn = null;
        }
        if (this.lItemsHasChanged)
        {
            this.lItemsHasChanged = false;
            this.aTdbItems = this.aTdbItemsIn;
        }
        this.oProject.Connection.Commit();
        this.oProject.Connection.EndTransaction();
        return true;
    }

    /// <summary>
    /// Reading also marks the items as changed. On the first read since the last save, it points
    /// aTdbItemsIn at the current array, so both fields refer to the same array object.
    /// </summary>
    public virtual __Array TdbItems
    {
        get
        {
            if (!this.lItemsHasChanged)
            {
                this.aTdbItemsIn = this.aTdbItems;
            }
            this.lItemsHasChanged = true;
            return this.aTdbItems;
        }
        set
        {
            this.aTdbItemsIn = value;
            this.lItemsHasChanged = true;
        }
    }

    /// <summary>
    /// _UploadFile runs first; on success the record is saved and then reloaded from the database
    /// through Load(null). The result is false if any of the three steps fails.
    /// </summary>
    public override bool UploadFile(string cFilename)
    {
        if (this._UploadFile(cFilename, true) != true)
        {
            return false;
        }
        if (this.Save())
        {
            return this.Load((SQLQuery) null);
        }
        return false;
    }

    /// <summary>
    /// Setting a path resets name, type and size, then fills them only for a non-empty path to an
    /// existing file. For example, a path ending in plan.pdf gives cName "plan.pdf" and cDocType
    /// "pdf", while a file without an extension leaves cDocType empty.
    /// </summary>
    public virtual string UploadFilePath
    {
        get
        {
            return this.cFilePath;
        }
        set
        {
            this.cFilePath = value;
            this.cName = "";
            this.cDocType = "";
            this.nSize = 0L;
            if (!VulcanRTFuncs.Functions.Empty(value) && System.IO.File.Exists(value))
            {
                this.cName = System.IO.Path.GetFileName(value);
                string extension = System.IO.Path.GetExtension(value);
                if (VulcanRTFuncs.Functions.Empty(extension) != true)
                {
                    this.cDocType = extension.Replace(".", "");
                }
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(value);
                // The checked cast throws OverflowException for files of 4 GiB or more, because
                // uint tops out at 4294967295 bytes.
                this.nSize = checked((uint) fileInfo.Length);
            }
        }
    }
}
