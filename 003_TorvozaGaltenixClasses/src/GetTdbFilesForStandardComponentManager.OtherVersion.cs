/*
 * Walks a query result row by row, building one standard-component file record per row, loaded
 * from that row and appended to the caller's array.
 */
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
    public class GetTdbFilesForStandardComponentManager : GetTdbFilesForItemManager
    {
        public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM)
        {
            // COnvert query results into array
            while (!oQuery.EOF)
            {
                TdbFileStandardComponent oFile = new TdbFileStandardComponent(oQuery.FieldGetByName("fileid"), oContainingItem, oProject);
                oFile.Load(oQuery);
                oFile.FileServiceManager = oFSM;
                Functions.AAdd(aRet, oFile);
                // Without this advance the loop never reaches EOF.
                oQuery.Skip(1);
            }
        }
    }
}
