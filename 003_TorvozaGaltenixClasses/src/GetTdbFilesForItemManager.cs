/*
 * Runs one database query for the files attached to an item and hands the rows to a subclass,
 * which turns them into file objects. A caller builds a subclass with the containing item and
 * project, assigns TdbItem, then calls GetFiles. The subclass constructor fixes the item type, and
 * its _BuildFileRecords override walks the open query and appends one object per row to the array
 * that GetFiles returns. GetFiles owns the query: it opens it before the override runs and closes
 * it afterwards.
 */
using System.Runtime.InteropServices;
using global::Library;
using global::Vo.Library;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class GetTdbFilesForItemManager
    {
        #region Protected Fields
        /// <summary>
        /// This can only be written, through TdbItem; GetFiles refuses to run while it is empty,
        /// and its ID is the item the query looks up.
        /// </summary>
        protected DBItem oTdbItem;
        protected string cTdbItemType;
        protected DBItem oContainingItem;
        protected Project oProject;
        #endregion

        #region Methods
        /// <summary>
        /// The base version only logs, so an instance of this class itself returns an empty array
        /// from a successful query.
        /// </summary>
        public virtual void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM)
        {
            Functions.DebugOutput("ERROR: Must be overwritten");
        }

        [ClipperCallingConvention]
        public virtual __Array GetFiles(params __Usual[] a)
        {
            __Array aRet;
            SQLQuery oSQL;

            // Missing inputs give an empty array, while a failed query below gives null, so
            // callers can tell the two cases apart.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTdbItem)))
            {
                Functions.DebugOutput("ERROR: You must assign an item");
                aRet = new __Array();
                return (aRet);
            }
            else if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oContainingItem)))
            {
                Functions.DebugOutput("ERROR: You must give a valid containing item", __Usual.op_Implicit(oContainingItem));
                aRet = new __Array();
                return (aRet);
            }

            // The parameter order must match the placeholders: project number twice (the edit
            // check and the first function argument), then item ID and item type (each subclass
            // sets cTdbItemType).
            oSQL = new SQLQuery(oProject.Connection,
                @"SELECT f.*, can_user_edit_in_tdb_contract(t.contract_no, ?) AS editable, contr.no as contract_no, contr.no || ' - ' || contr.name as contract_text " +
                @"FROM tdb_get_file_records_for_id(?,?,?) f " +
                @"JOIN tdb_file t USING (fileid) " +
                @"LEFT JOIN tdb_contract contr ON (t.contract_no=contr.no AND t.project_id=contr.project_id) " +
                @"ORDER BY document_name",
                new __Array(oProject.Number, oProject.Number, oTdbItem.ID, cTdbItemType), true);

            if (!oSQL.Success)
            {
                oSQL.Close();
                return (null);
            }

            aRet = new __Array();

            FileServiceManager oFileServiceManager;

            oFileServiceManager = oProject.FileServiceManager;
            // The override must read the rows without closing the query, because the query is
            // closed right after it returns.
            _BuildFileRecords(oSQL, aRet, oFileServiceManager);

            oSQL.Close();
            return (aRet);

        }
        #endregion
        #region Constructors
        [ClipperCallingConvention("oContainingItem", "oProject")]
        public GetTdbFilesForItemManager(params __Usual[] a)
        {
            __Usual uContainingItem = default(__Usual);
            __Usual uProject = default(__Usual);
            if (a != null && a.Length > 0)
            {
                uContainingItem = a[0];
                if (a.Length > 1)
                    uProject = a[1];
            }
            // This stays empty unless a subclass constructor sets it, and it is what the query
            // receives as the item type.
            cTdbItemType = "";
            oContainingItem = (DBItem)__Usual.ToObject(uContainingItem);
            oProject = (Project)__Usual.ToObject(uProject);
        }
        #endregion

        #region Public Properties
        public virtual DBItem TdbItem
        {
            set
            {
                oTdbItem = value;
            }
        }
        #endregion
    }
}
