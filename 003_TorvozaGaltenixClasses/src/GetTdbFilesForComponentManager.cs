/*
 * Supplies the component case of the shared file lookup in GetTdbFilesForItemManager. The
 * constructor sets the item type sent to the database, and the override turns each row returned by
 * the base query into a TdbFileComponent. Each one is loaded from its row, given the project's
 * file service manager and appended to the caller's array.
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
    public class GetTdbFilesForComponentManager : GetTdbFilesForItemManager
    {
        public GetTdbFilesForComponentManager(DBItem oContainingItem, Project oProject) : base(__Usual.op_Implicit(oContainingItem), __Usual.op_Implicit(oProject))
        {
            // This must be set here, since the base constructor leaves it empty and GetFiles
            // passes it to the query as the item type.
            cTdbItemType = "component";
        }


        #region Methods
        /// <inheritdoc/>
        public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM)
        {

            while (!oQuery.EOF)
            {
                var oComponentFile = new TdbFileComponent(
                            oQuery.FieldGetByName("fileid"), oContainingItem, oProject);
                oComponentFile.Load(oQuery);
                oComponentFile.FileServiceManager = oFSM;
                //Component File copied by standard component is always locked for edit
                if (Functions.FromDBToString(oQuery.FieldGetByName("table_name")) == "tdb_standard_component_file_map")
                {
                    // Rows that come from the standard component map get overlay icon 2 along with
                    // the read-only flag; other rows keep the defaults of TdbFileComponent.
                    oComponentFile.ReadOnly = true;
                    oComponentFile.OverlayIconIndex = 2;
                }

                VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oComponentFile));
                // Moving on one row per pass is what lets the EOF test end the loop.
                oQuery.Skip(1);
            }

        }

        #endregion

    }
}
