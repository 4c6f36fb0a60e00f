/*
 * Supplies the folder case of the shared file lookup. The constructor sets the item type to
 * "folder", and the override wraps each row returned by the base query in a TdbFolderFile, loads
 * it from that row, attaches the file service manager and appends it.
 */
using System.Runtime.InteropServices;
using global::Library;
using global::Vo.Library;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class GetTdbFilesForFolderManager : GetTdbFilesForItemManager
    {
        public GetTdbFilesForFolderManager(DBItem oContainingItem, Project oProject) : base(__Usual.op_Implicit(oContainingItem), __Usual.op_Implicit(oProject))
        {
            cTdbItemType = "folder";
        }


        #region Methods
        /// <inheritdoc/>
        public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM)
        {

            while (!oQuery.EOF)
            {
                var oFolderFile = new TdbFolderFile(oQuery.FieldGetByName("fileid"), oContainingItem, oProject);
                oFolderFile.Load(oQuery);
                oFolderFile.FileServiceManager = oFSM;
                VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oFolderFile));

                // Without this skip the EOF test never changes and the loop never ends.
                oQuery.Skip(1);
            }

        }

        #endregion

    }
}
