/*
 * Supplies the standard-component case of the shared file lookup in GetTdbFilesForItemManager. The
 * constructor sets the item type to "standard_component", and the override wraps each row of the
 * base query in a TdbFileStandardComponent, loads it from that row, attaches the file service
 * manager and appends it to the caller's array. Unlike the component case, no row is marked
 * read-only here.
 */
using System.Runtime.InteropServices;
using global::Library;
using global::Vo.Library;
using Torvoza.Galtenix.Library;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    // inherits from GetTdbFilesForItemManager

    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class GetTdbFilesForStandardComponentManager : GetTdbFilesForItemManager
    {
        public GetTdbFilesForStandardComponentManager(DBItem oContainingItem, Project oProject) : base(__Usual.op_Implicit(oContainingItem), __Usual.op_Implicit(oProject))
        {
            cTdbItemType = "standard_component";
        }


        #region Methods
        /// <inheritdoc/>
        public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM)
        {

            while (!oQuery.EOF)
            {
                var oTdbFileStandardComponent = new TdbFileStandardComponent(
                    oQuery.FieldGetByName("fileid"),
                    oContainingItem,
                    oProject);

                oTdbFileStandardComponent.Load(oQuery);
                oTdbFileStandardComponent.FileServiceManager = oFSM;
                VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oTdbFileStandardComponent));
                // Moving on one row per pass is what lets the EOF test end the loop.
                oQuery.Skip(1);
            }

        }

        #endregion

    }
}
