/*
 * Keeps a stored document row in the tdb_file table in step with the database, along with the
 * folders and items it is linked to. LoadMaps reads the current links into aFolders and aTdbItems.
 * The Folders and TdbItems setters stage new lists in aFoldersIn and aTdbItemsIn and raise change
 * flags. Save writes field edits and the differences between the staged and current lists in one
 * transaction, then makes the staged lists current on success. Load fills the contract fields and
 * read-only state, Delete checks rights, existence and link counts before removing the file, and
 * UploadFile uploads, saves and reloads in that order.
 */
namespace Torvoza.Galtenix.Classes
{
    using VulcanRTFuncs;
    using Vulcan;
    using Vulcan.VO;
    using Vo.Library;
    using Functions = global::Library.Functions;
    using System;
    /// <summary>
    /// A document record bound to the tdb_file table. Links are held twice: the loaded lists
    /// (aFolders, aTdbItems) and staged lists (aFoldersIn, aTdbItemsIn) that Save compares against
    /// them.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,
    CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class TdbFileRecord : FileRecord
    {
        /// <summary>
        /// Local path chosen for upload. It is set only through UploadFilePath, which also derives
        /// the name, type and size from it.
        /// </summary>
        protected string cFilePath;

        /// <summary>
        /// Folders the file is in, as last read by LoadMaps or written by Save. It starts as an
        /// empty array, so without a prior LoadMaps, Save inserts every staged folder and removes
        /// none.
        /// </summary>
        protected __Array aFolders;

        /// <summary>
        /// Staged folder list set through Folders; it becomes null after a Save that writes it.
        /// </summary>
        protected __Array aFoldersIn;

        /// <summary>
        /// Linked components and systems in one list, sorted by Number in LoadMaps.
        /// </summary>
        protected __Array aTdbItems;

        /// <summary>
        /// Staged item list; the TdbItems getter fills it with aTdbItems when it is null.
        /// </summary>
        protected __Array aTdbItemsIn;

        /// <summary>
        /// Raised by the Folders setter. An empty staged list with this flag set makes Save delete
        /// the whole file.
        /// </summary>
        protected bool lFolderHasChanged;

        /// <summary>
        /// Raised by either TdbItems accessor; Save runs the item diff only when it is set.
        /// </summary>
        protected bool lItemsHasChanged;

        /// <summary>
        /// Contract number written by the UPDATE in Save; set through ContractNo.
        /// </summary>
        protected string cContractNo;

        /// <summary>
        /// Display text read by Load as number, ' - ', name; it is never written back.
        /// </summary>
        protected string cContractText;

        /// <summary>
        /// A Midafen document (tdb_file); its links to folders and items are kept by Save. A
        /// subclass names the map table that links it to one kind of item.
        /// </summary>
        public TdbFileRecord(int nId, DBItem oItem, Project oProject) : this(nId, oItem, oProject, null, null)
        {
        }

        /// <summary>
        /// Late-bound entry that unpacks three positional usual values into the id, the item and
        /// the project. a[1] and a[2] are turned into objects before the casts.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject" })]
        public TdbFileRecord(params __Usual[] a) : this((int)a[0], (DBItem)__Usual.ToObject(a[1]), (Project)__Usual.ToObject(a[2]))
        {
        }

        /// <summary>
        /// Passes the map table and an item filter to FileRecord. With cItemAttrib null, both
        /// filter arrays are empty and oItem is not touched. Otherwise one array holds the
        /// attribute name and the other holds oItem.ID, so oItem must not be null then. Both link
        /// lists start empty here.
        /// </summary>
        protected TdbFileRecord(int nId, DBItem oItem, Project oProject, string cFilesMapTable, string cItemAttrib)
            : base(nId, oItem, oProject, "tdb_file", cFilesMapTable,
                cItemAttrib == null ? new __Array() : new __Array(cItemAttrib), cItemAttrib == null ? new __Array() : new __Array(oItem.ID))
        {
            aFolders = new __Array();
            aTdbItems = new __Array();
        }
        public virtual string ContractNo
        {
            get
            {
                return cContractNo;
            }
            set
            {
                // Only a real change sets lHasChanged, so assigning the current number again does
                // not cause an UPDATE in Save.
                if (!Functions.StrEquals(value, this.cContractNo))
                {
                    this.cContractNo = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Checks that the tdb_file row still exists before Delete or Save acts on it. A failed
        /// query returns false without a message; zero rows also show the 'data deleted' message to
        /// the user.
        /// </summary>
        public virtual bool AssertFileExists()
        {
            bool lRet;
            var oError = new Vo.Library.SQLQuery(this.oProject.Connection, 
                    @"SELECT fileid FROM tdb_file WHERE fileid=?"
                , new __Array(new __Usual[] { this.nID }), false);
            if (!oError.Success)
            {
                oError.Close();
                lRet = false;
            }
            else if (oError.RowCount == 0)
            {
                oError.Close();
                Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR")
                    , Languages.Language.GetLang("LANG_DATA_DELETED"), null);
                lRet = false;
            }
            else
            {
                lRet = true;
            }

            return lRet;
        }
        /// <summary>
        /// Rebuilds aTdbItems and aFolders from four queries, each filtered by project number and
        /// this file id. The item list is built whole in a local array and assigned after the three
        /// item queries. So if the last folder query fails, the new item list stays and the old
        /// folder list is kept.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public virtual void LoadMaps(params __Usual[] args)
        {
            SQLQuery oQuery;
            var aCItems = new __Array(new __Usual[0]);

            TdbManager oTM = (TdbManager)(object)this.oProject.TdbManager;
            var oDB = this.oProject.Connection;
            // Components linked directly through tdb_component_file_map. document_count adds the
            // component's own files to those of its standard component, each COALESCEd to 0, so 2
            // own files and 3 standard ones give 5.
            oQuery = new SQLQuery(oDB, @" SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id)  LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl , tdb_component_file_map file  WHERE (cl.classification=c.classification)  AND file.component_id = c.id AND c.project_id = ? AND file.fileid = ?  ORDER BY component_number"
               , new __Array(new __Usual[] { this.oProject.Number, this.nID }), false);

            if (oQuery.Success)
            {
                while (!oQuery.EOF)
                {
                    var oItem = new TdbComponent((int)oQuery.FieldGetByName("id"), this.oProject);
                    // A load failure shows an error and stops reading this query; components added
                    // before it stay in the list.
                    if (!oItem.Load(oQuery))
                    {
                        new ErrorBox(__Usual._NIL, "ERROR: Unable to load component.").Show();
                        break;
                    }
                    VulcanRTFuncs.Functions.AAdd(aCItems, __Usual.op_Implicit(oItem));
                    oQuery.Skip(1);
                }
            }
            oQuery.Close();

            oDB = this.oProject.Connection;
            // Systems linked through tdb_system_file_map; TdbManager builds each one from the
            // current row.
            oQuery = new SQLQuery(oDB, @"SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id)  LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) , tdb_system_file_map file  WHERE t.project_id=?  AND file.system_id = t.id AND file.fileid = ?  ORDER BY system_number ",
                new __Array(new __Usual[] { this.oProject.Number, this.nID }), false);
            if (oQuery.Success)
            {
                while (!oQuery.EOF)
                {
                    var oSystem = oTM.CreateSystem(oQuery);
                    // An empty result from CreateSystem ends the loop without a message; systems
                    // already added are kept.
                    if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystem)))
                    {
                        break;
                    }
                    VulcanRTFuncs.Functions.AAdd(aCItems, __Usual.op_Implicit(oSystem));
                    oQuery.Skip(1);
                }
            }
            oQuery.Close();

            oDB = this.oProject.Connection;
            // Components that get this file through their standard component, matched in
            // tdb_standard_component_file_map on c.standard_component_id.
            oQuery = new SQLQuery(oDB, @" SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id)  LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl , tdb_standard_component_file_map file  WHERE (cl.classification=c.classification)  AND file.component_id = c.standard_component_id AND c.project_id = ? AND file.fileid = ?  ORDER BY component_number",
                new __Array(new __Usual[] { this.oProject.Number, this.nID }), false);

            if (oQuery.Success)
            {
                while (!oQuery.EOF)
                {
                    var oItem = new TdbComponent((int)oQuery.FieldGetByName("id"), this.oProject);
                    if (!oItem.Load(oQuery))
                    {
                        new ErrorBox(__Usual._NIL, "ERROR: Unable to load component.").Show();
                        break;
                    }
                    // Marked not editable, because the link row lives in the standard component's
                    // map and not in this component's.
                    oItem.Editable = false;
                    VulcanRTFuncs.Functions.AAdd(aCItems, __Usual.op_Implicit(oItem));
                    oQuery.Skip(1);
                }
            }
            oQuery.Close();

            // Merges components and systems into one list in ascending Number order; for example,
            // Numbers 12, 4 and 7 end up as 4, 7, 12.
            VulcanRTFuncs.Functions.ASort(aCItems, __Usual._NIL, __Usual._NIL, (Codeblock)new NumberOrderBlock());
            this.aTdbItems = aCItems;

            aCItems = new __Array(new __Usual[0]);
            oDB = this.oProject.Connection;
            // Folders that hold this file; each row's folder_id is resolved to a folder object
            // through TdbManager.GetFolder.
            oQuery = new SQLQuery(oDB,
                   @"SELECT * FROM tdb_file_folder folder WHERE folder.project_id = ? AND EXISTS (SELECT * FROM tdb_folder_file_map map WHERE map.folder_id = folder.folder_id AND map.fileid = ?) ORDER BY parent_folder, name"
                , new __Array(new __Usual[] { this.oProject.Number, this.nID }), false);
            // On failure the folder list keeps its previous value, while aTdbItems has already
            // been replaced above.
            if (!oQuery.Success)
            {
                oQuery.Close();
                return;
            }

            while (!oQuery.EOF)
            {
                VulcanRTFuncs.Functions.AAdd(aCItems, __Usual.op_Implicit(oTM.GetFolder(Functions.FromDBToDword(oQuery.FieldGetByName("folder_id")))));
                oQuery.Skip(1);
            }

            this.aFolders = aCItems;
        }
        public virtual string ContractText
        {
            get
            {
                return cContractText;
            }
        }

        public virtual string UploadFilePath
        {
            get
            {
                return cFilePath;
            }
            // Resets name, type and size first, so an empty path, or one that names no existing
            // file, leaves them blank.
            set
            {
                cFilePath = value;
                cName = "";
                cDocType = "";
                nSize = 0;
                if (VulcanRTFuncs.Functions.Empty(value) || !System.IO.File.Exists(value))
                {
                    return;
                }
                cName = System.IO.Path.GetFileName(value);

                // GetExtension includes the dot, so 'plan.pdf' gives '.pdf' and then cDocType
                // 'pdf'. A name with no extension leaves cDocType empty.
                string cType = System.IO.Path.GetExtension(value);
                if (!VulcanRTFuncs.Functions.Empty(cType)) { cDocType = cType.Replace(".", ""); }

                System.IO.FileInfo oFile = new System.IO.FileInfo(value);
                // Checked cast: a file of 4 GiB (2^32 bytes) or more throws OverflowException
                // after cName and cDocType are already set.
                this.nSize = checked((uint)oFile.Length);
            }
        }

        /// <summary>
        /// Refuses read-only records and rows already gone, setting lDeletedFailed in both cases.
        /// Otherwise it reloads the links and asks for confirmation when the file is in more than
        /// one folder or tied to more than one item. A 'no' answer also sets lDeletedFailed.
        /// </summary>
        public override void Delete()
        {
            if (this.lReadOnly)
            {
                Functions.InformationBox(Languages.Language.GetLang("LANG_DELETE"),
                    Languages.Language.GetLang("LANG_MIDAFEN_ERROR_DELETE_FILE_NO_RIGHTS")
                , this.oProject.ShellWindow);
                lDeletedFailed = true;
                return;
            }
            if (!this.AssertFileExists())
            {
                lDeletedFailed = true;
                return;
            }
            // Fresh links are loaded so the counts in the warning reflect the database and not
            // staged edits.
            this.LoadMaps();
            // For example, one folder and one item deletes at once, while two folders and no items
            // prompts first. The item count, then the folder count, are merged into the message.
            if (VulcanRTFuncs.Functions.ALen(this.aFolders) > 1 || VulcanRTFuncs.Functions.ALen(this.aTdbItems) > 1)
            {

                if (Functions.YesNoWarningBox(
                    Languages.Language.GetLang("LANG_DELETE")
                    , Functions.StringMergeArray(Languages.Language.GetLang("LANG_MIDAFEN_DELETE_ATTACHED_FILE_WARNING")
                    , new __Array(new __Usual[] { VulcanRTFuncs.Functions.ALen(this.aTdbItems), VulcanRTFuncs.Functions.ALen(this.aFolders) })), this.oProject.ShellWindow
                    ))
                {
                    base.Delete();
                    return;
                }
            }
            else
            {
                base.Delete();
                return;
            }
            lDeletedFailed = true;
        }

        /// <summary>
        /// The getter returns the loaded list, not staged edits. The setter stages a replacement
        /// that Save compares with aFolders; assigning an empty array makes the next Save delete
        /// the file.
        /// </summary>
        public virtual __Array Folders
        {
            get
            {
                return aFolders;
            }
            set
            {
                aFoldersIn = value;
                lFolderHasChanged = true;
            }
        }

        /// <summary>
        /// With an empty oQuery it runs its own single-row query and closes it on every path. A
        /// query passed in by the caller is read and left open. Success also clears lHasChanged, so
        /// the values just read do not count as edits.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            bool lClose = false;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
            {
                lClose = true;
                var oDB = this.oProject.Connection;
                // editable comes from can_user_edit_in_tdb_contract for the file's contract and
                // this project; users is joined on the uploader.
                oQuery = new SQLQuery(
                    oDB, @"SELECT * , can_user_edit_in_tdb_contract(t.contract_no, ?) AS editable, contr.no as contract_no, contr.no || ' - ' || contr.name as contract_text FROM tdb_file t LEFT JOIN users u on (t.uploaded_by=u.username) LEFT JOIN tdb_contract contr ON (t.contract_no=contr.no AND t.project_id=contr.project_id) WHERE fileid =?",
                    new __Array(new __Usual[] { this.oProject.Number, this.nID }), false);
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }
            }
            if (base.Load(oQuery))
            {
                this.cContractNo = Functions.FromDBToString(oQuery.FieldGetByName("contract_no"));
                this.cContractText = Functions.FromDBToString(oQuery.FieldGetByName("contract_text"));
                // Non-editable records become read-only, which makes Delete refuse and Save return
                // true without writing.
                this.lReadOnly = !Functions.FromDBToLogic(oQuery.FieldGetByName("editable"));
                if (this.lReadOnly)
                {
                    this.nOverlayIconIndex = 2;
                }
                lHasChanged = false;
                if (lClose)
                {
                    oQuery.Close();
                }
                return true;
            }
            if (lClose)
            {
                oQuery.Close();
            }
            return false;
        }

        /// <summary>
        /// Order matters. The empty-folder delete and earlier delete failures are handled first.
        /// Then unchanged or read-only records return early, and the row's existence is checked.
        /// Only then is a transaction opened, and every later failure rolls back and ends the
        /// transaction before returning false.
        /// </summary>
        public override bool Save()
        {
            TdbFolder oFolder;
            DBItem oDbItem;
            // Staging an empty folder list means the file belongs nowhere, so the file itself is
            // deleted instead of saved.
            if (lFolderHasChanged && VulcanRTFuncs.Functions.ALen(aFoldersIn) == 0)
            {
                base.Delete();
                // Returns true when the delete went through and false when it failed, like every
                // other return in Save.
                return !lDeletedFailed;
            }
            else if (lDeletedFailed)
            {
                return false;
            }
            // Because && binds tighter than ||, a read-only record returns true here whatever
            // flags are set.
            if (!this.lHasChanged && !this.lItemsHasChanged && !this.lFolderHasChanged && !this.lDeleted && !this.lNew
|| this.lReadOnly)
            {
                return true;
            }
            if (!AssertFileExists())
            {
                return false;
            }
            oProject.Connection.BeginTransaction();
            uint nI, nItems;

            SQLQuery oQuery;

            if (this.lHasChanged)
            {
                var oDB = this.oProject.Connection;
                oQuery = new SQLQuery(oDB,
                    @"UPDATE tdb_file SET project_id=?, contract_no=?, document_name=?, document_type=?, description=? WHERE fileid=?"
                    , new __Array(new __Usual[] { this.oProject.Number, this.cContractNo, this.cName, this.cDocType, this.cDescription, this.nID })
                    , new __Array(new __Usual[] { true, true, false, false, false, false })
                    );

                if (!oQuery.Success)
                {
                    oQuery.Close();
                    // Rollback and EndTransaction run while the arguments for DebugOutput are
                    // evaluated, left to right, so the log call also undoes the transaction.
                    Functions.DebugOutput(
                        "ERROR: Save failed"
                    , oProject.Connection.Rollback()
                    , oProject.Connection.EndTransaction());
                    return false;
                }
                oQuery.Close();
            }
            else
            {
                if (lDeletedFailed)
                {
                    Functions.DebugOutput(
                        "ERROR: Save (delete) failed"
                    , oProject.Connection.Rollback()
                    , oProject.Connection.EndTransaction());
                    return false;
                }
            }
            // Two passes: staged folders missing from aFolders are inserted, and loaded folders
            // missing from the staged list are deleted. With aFolders {3, 5} and aFoldersIn {5,
            // 7}, a map row for 7 is inserted and the one for 3 is removed; 5 is left alone.
            if (this.lFolderHasChanged)
            {
                nItems = VulcanRTFuncs.Functions.ALen(this.aFoldersIn);
                if (nItems == 0)
                {
                    Functions.DebugOutput(
                        "ERROR: Uploading file with no folders! Abort"
                    , oProject.Connection.Rollback()
                    , oProject.Connection.EndTransaction());
                    return false;
                }
                for (nI = 1; nI <= nItems; nI++)
                {
                    oFolder = (TdbFolder)__Usual.ToObject(this.aFoldersIn.__GetElement(checked(unchecked((int)nI) - 1)));
                    // AScan returns the 1-based position of the first match, or 0, so 0 means no
                    // folder with the same Id is loaded.
                    if (VulcanRTFuncs.Functions.AScan(this.aFolders, (Codeblock)new IdMatchBlock(oFolder)) == 0)
                    {
                        //add file to folder
                        var oDB = this.oProject.Connection;
                        // The map row copies document_name from tdb_file through a subselect, so
                        // it takes the name as stored after the UPDATE above in this same
                        // transaction.
                        oQuery = new SQLQuery(oDB,
                            @"INSERT INTO tdb_folder_file_map (fileid, document_name, folder_id) VALUES (?,(select document_name from tdb_file where fileid=?),?)"
                            , new __Array(new __Usual[] { this.nID, this.nID, oFolder.ID }), false);
                        if (!oQuery.Success)
                        {
                            oQuery.Close();
                            Functions.DebugOutput(
                            "ERROR: Rollback success: "
                            , oProject.Connection.Rollback()
                            , oProject.Connection.EndTransaction());
                            return false;
                        }
                        oQuery.Close();
                    }
                }
                nItems = VulcanRTFuncs.Functions.ALen(this.aFolders);
                for (nI = 1; nI <= nItems; nI++)
                {
                    oFolder = (TdbFolder)__Usual.ToObject(this.aFolders.__GetElement(checked(unchecked((int)nI) - 1)));
                    if (VulcanRTFuncs.Functions.AScan(this.aFoldersIn, (Codeblock)new IdMatchBlock(oFolder)) == 0)
                    {
                        //remove file from folder
                        var oDB = this.oProject.Connection;
                        oQuery = new SQLQuery(oDB,
                            @"DELETE FROM tdb_folder_file_map WHERE folder_id=? and fileid=?"
                            , new __Array(new __Usual[] { oFolder.ID, this.nID }), false);
                        if (!oQuery.Success)
                        {
                            oQuery.Close();
                            Functions.DebugOutput(
                            "ERROR: Rollback success: "
                            , oProject.Connection.Rollback()
                            , oProject.Connection.EndTransaction());
                            return false;
                        }
                        oQuery.Close();
                    }
                }
            }
            // The same add-then-remove diff for items. Each item supplies a FileRecord through
            // NewFile, and that record inserts or deletes the link for this file id. Items that
            // return an empty value are skipped.
            if (this.lItemsHasChanged)
            { //update new items with file
                nItems = VulcanRTFuncs.Functions.ALen(this.aTdbItemsIn);
                for (nI = 1; nI <= nItems; nI++)
                {
                    oDbItem = (DBItem)__Usual.ToObject(this.aTdbItemsIn.__GetElement(checked(unchecked((int)nI) - 1)));
                    if (VulcanRTFuncs.Functions.AScan(aTdbItems, (Codeblock)new IdMatchBlock(oDbItem)) == 0)
                    {
                        //add file to item
                        FileRecord olRec = oDbItem.NewFile();
                        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(olRec)))
                        {
                            continue;
                        }
                        if (!olRec._InsertInFileMap(this.nID))
                        {
                            oProject.Connection.Rollback();
                            oProject.Connection.EndTransaction();
                            return false;
                        }
                    }
                }
                nItems = VulcanRTFuncs.Functions.ALen(this.aTdbItems);
                for (nI = 1; nI <= nItems; nI++)
                {
                    oDbItem = (DBItem)__Usual.ToObject(this.aTdbItems.__GetElement(checked(unchecked((int)nI) - 1)));
                    if (VulcanRTFuncs.Functions.AScan(aTdbItemsIn, (Codeblock)new IdMatchBlock(oDbItem)) == 0)
                    {
                        //remove file from item
                        FileRecord olRec = oDbItem.NewFile();
                        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(olRec)))
                        {
                            continue;
                        }
                        if (!olRec._DeleteInFileMap(this.nID))
                        {
                            oProject.Connection.Rollback();
                            oProject.Connection.EndTransaction();
                            return false;
                        }
                    }
                }
            }

            // Flags are cleared and staged lists become current before Commit, so the next diff
            // starts from the saved state.
            this.lHasChanged = false;
            // The folder swap happens only when folders were staged, which leaves aFolders intact
            // after saves that touched only fields or items.
            if (this.lFolderHasChanged)
            {
                this.lFolderHasChanged = false;
                this.aFolders = this.aFoldersIn;
                this.aFoldersIn = null;
            }
            // After a successful item save the incoming list becomes the current one, so the next
            // diff starts from what was written.
            if (this.lItemsHasChanged)
            {
                this.aTdbItems = this.aTdbItemsIn;
                this.aTdbItemsIn = null;
            }
            this.lItemsHasChanged = false;

            this.oProject.Connection.Commit();
            oProject.Connection.EndTransaction();
            return true;
        }

        public virtual __Array TdbItems
        {
            get
            {
                // Reading TdbItems marks the item links as changed; when nothing is assigned the
                // current links are staged, so a later Save finds no difference.
                if (this.aTdbItemsIn == null)
                {
                    this.aTdbItemsIn = this.aTdbItems;
                }
                this.lItemsHasChanged = true;
                return aTdbItems;
            }
            set
            {
                aTdbItemsIn = value;
                this.lItemsHasChanged = true;
            }
        }
        /// <summary>
        /// Uploads the content, then saves the row and links, then reloads from the database with a
        /// null query so the fields match what was stored. A failure at any step returns false.
        /// </summary>
        public override bool UploadFile(string cFilename)
        {
            if (!this._UploadFile(cFilename, true))
            {
                return false;
            }
            if (this.Save())
            {
                return this.Load((SQLQuery)null);
            }
            return false;
        }

        /// <summary>
        /// Sort block for ASort that returns true when x.Number is less than y.Number, giving
        /// ascending order. Number is read by name at run time, so components and systems can share
        /// one list.
        /// </summary>
        private sealed class NumberOrderBlock : Codeblock
        {
            internal NumberOrderBlock() : base(2)
            {
            }

            public override __Usual Eval(params __Usual[] args)
            {
                __Usual x = Codeblock._BlockArg(args, 0);
                __Usual y = Codeblock._BlockArg(args, 1);
                return VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "Number") < VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(y), "Number");
            }
        }

        /// <summary>
        /// Match block for AScan that returns true when an element's Id equals the ID of the record
        /// given at construction.
        /// </summary>
        private sealed class IdMatchBlock : Codeblock
        {
            private readonly DBRecord oRecord;

            internal IdMatchBlock(DBRecord oRecord) : base(1)
            {
                this.oRecord = oRecord;
            }

            public override __Usual Eval(params __Usual[] args)
            {
                __Usual x = Codeblock._BlockArg(args, 0);
                return VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "Id") == (__Usual)oRecord.ID;
            }
        }
    }
}
