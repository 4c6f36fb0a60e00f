/*
 * Fetches file records matched by metadata filters instead of by a single item. Folder, system
 * classification, component classification, contract number and file types are set through
 * write-only properties, and GetFiles then passes them all to one database function. Each filter
 * setter except FileTypesToGet records whether a non-empty value was ever given, and GetFiles
 * refuses to query until one was. Every returned row becomes a plain TdbFileRecord with the
 * project's file service manager attached.
 */
using System.Runtime.InteropServices;
using global::Library;
using global::Vo.Library;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class GetTdbFilesForMetaDataManager
    {
        #region Protected Fields
        protected DBItem oContainingItem;
        protected Project oProject;
        /// <summary>
        /// The flag is sticky because the setters only ever OR into it: setting ContractNo to "A"
        /// and later to "" still leaves it true.
        /// </summary>
        protected bool lLimitationSet;
        protected int nFolder;
        protected int nSystemClassification;
        protected string cCompClassification;
        protected string cContractNo;
        protected string cFileTypes;
        #endregion
        #region Public Properties
        public virtual string CompClassification
        {
            set
            {
                cCompClassification = value;
                lLimitationSet = (lLimitationSet || !VulcanRTFuncs.Functions.Empty((__Usual)value));
            }
        }
        #endregion
        #region Methods
        [ClipperCallingConvention]
        public virtual __Array GetFiles(params __Usual[] a)
        {
            __Array aRet;
            SQLQuery oSQL;

            if (!lLimitationSet)
            {
                Functions.DebugOutput("ERROR: At least one limitation must be set");
                aRet = new __Array();
                return aRet;
            }

            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oContainingItem)))
            {
                Functions.DebugOutput("ERROR: You must give a valid containing item", __Usual.op_Implicit(oContainingItem));
                aRet = new __Array();
                return (aRet);
            }

            // This only logs; the query still runs with the empty file-type string.
            if (VulcanRTFuncs.Functions.Empty((__Usual)cFileTypes))
            {
                Functions.DebugOutput("ERROR: You must give a valid filetype of what files to get");
            }
            // Seven values fill the seven placeholders in order: the project number for the edit
            // check, then the project number, file types, component classification, folder,
            // contract and system classification for the function.
            oSQL = new SQLQuery(oProject.Connection, @"SELECT f.*, can_user_edit_in_tdb_contract(t.contract_no, ?) AS editable, contr.no || ' - ' || contr.name as contract_text, contr.no as contract_no " +
                    "FROM tdb_get_file_records_from_meta(?,?,?,?,?,?) f " +
                    "JOIN tdb_file t USING (fileid) " +
                    "LEFT JOIN tdb_contract contr ON (t.contract_no=contr.no AND t.project_id=contr.project_id) " +
                    @"ORDER BY document_name", 
                    new __Array(oProject.Number, oProject.Number, cFileTypes, cCompClassification, nFolder, cContractNo, nSystemClassification), true);

            // A failed query returns null, unlike the empty arrays returned above when a
            // precondition is not met.
            if (!oSQL.Success)
            {
                oSQL.Close();
                return (null);
            }

            aRet = new __Array();

            TdbFileRecord oTdbFileRecord;
            
            FileServiceManager oFileServiceManager;

            oFileServiceManager = oProject.FileServiceManager;
            // Each pass builds one record from the current row and moves on one row, so the array
            // keeps the document_name order of the query.
            while (!oSQL.EOF)
            {
                oTdbFileRecord = new TdbFileRecord((__Usual)oSQL.FieldGetByName("fileid"), __Usual.op_Implicit(oContainingItem), __Usual.op_Implicit(oProject));
                oTdbFileRecord.Load(oSQL);
                oTdbFileRecord.FileServiceManager = oFileServiceManager;
                VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oTdbFileRecord));
                oSQL.Skip(1);
            }
            oSQL.Close();
            return (aRet);


        }
        #endregion
        #region Constructors
        [ClipperCallingConvention("oContainingItem", "oProject")]
        public GetTdbFilesForMetaDataManager(params __Usual[] a)
        {
            __Usual uContainingItem = default(__Usual);
            __Usual uProject = default(__Usual);
            if (a != null && a.Length > 0)
            {
                uContainingItem = a[0];
                if (a.Length > 1)
                    uProject = a[1];
            }
            // String filters start empty rather than null, so unset ones reach the query as empty
            // strings, while the int filters keep their default of 0.
            lLimitationSet = false;
            cCompClassification = "";
            cContractNo = "";
            cFileTypes = "";
            oContainingItem = (DBItem)__Usual.ToObject(uContainingItem);
            oProject = (Project)__Usual.ToObject(uProject);
        }
        #endregion
        #region Public Properties
        public virtual string ContractNo
        {
            set
            {
                cContractNo = value;
                lLimitationSet = (lLimitationSet || !VulcanRTFuncs.Functions.Empty((__Usual)value));
            }
        }
        /// <summary>
        /// This setter does not touch lLimitationSet, so file types alone never satisfy the
        /// limitation check in GetFiles.
        /// </summary>
        public virtual string FileTypesToGet
        {
            set
            {
                cFileTypes = value;
            }
        }
        public virtual int FolderId
        {
            set
            {
                nFolder = value;
                // Empty treats 0 as empty, so FolderId = 0 leaves the flag as it was; the same
                // holds for SystemClassification.
                lLimitationSet = (lLimitationSet || !VulcanRTFuncs.Functions.Empty((__Usual)value));
            }
        }
        public virtual int SystemClassification
        {
            set
            {
                nSystemClassification = value;
                lLimitationSet = (lLimitationSet || !VulcanRTFuncs.Functions.Empty((__Usual)value));
            }
        }
        #endregion
    }
}
