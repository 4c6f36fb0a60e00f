/*
 * Supplies the system case of the shared file lookup. The constructor sets the item type to
 * "system", and the override wraps each row of the base query in a TdbSystemFile, loads it from
 * that row, attaches the file service manager and appends it.
 */
using System.Runtime.InteropServices;
using global::Library;
using global::Vo.Library;
using Torvoza.Galtenix.Library;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class GetTdbFilesForSystemManager : GetTdbFilesForItemManager
    {
        public GetTdbFilesForSystemManager(DBItem oContainingItem, Project oProject) : base(__Usual.op_Implicit(oContainingItem), __Usual.op_Implicit(oProject))
        {
            // The base GetFiles sends this value to the database as the item type.
            cTdbItemType = "system";
        }


        #region Methods
        /// <inheritdoc/>
        public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM)
        {

            while (!oQuery.EOF)
            {
                var oSystemFile = new TdbSystemFile(oQuery.FieldGetByName("fileid"), oContainingItem, oProject);
                oSystemFile.Load(oQuery);
                oSystemFile.FileServiceManager = oFSM;
                VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oSystemFile));
                // Without this skip the loop would never reach EOF.
                oQuery.Skip(1);
            }

        }

        #endregion

    }
}
