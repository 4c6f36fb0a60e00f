/*
 * Walks a query result row by row, turning each row into a system file record loaded from that
 * row, tied to the file service manager and appended.
 */
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
    public class GetTdbFilesForSystemManager : GetTdbFilesForItemManager
    {
        public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM)
        {
            // COnvert query results into array
            while (!oQuery.EOF)
            {
                // Its id is the row's fileid field.
                TdbSystemFile oFile = new TdbSystemFile(oQuery.FieldGetByName("fileid"), oContainingItem, oProject);
                oFile.Load(oQuery);
                oFile.FileServiceManager = oFSM;
                Functions.AAdd(aRet, oFile);
                oQuery.Skip(1);
            }
        }
    }
}
