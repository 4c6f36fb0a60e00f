/*
 * Detail window that loads the newest log entries for one item into an embedded list window, which
 * also handles the Excel and Word exports. Load reads a key from the item and asks the log record
 * manager for one query per log source. It joins those queries with UNION ALL and turns each
 * result row into a log record.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;

namespace Torvoza.Galtenix.Actipro
{
    public class SimpleLogViewWindow : Vo.ProjectLibrary.DBItemDetailWindow
    {
        protected Vo.ProjectLibrary.DBRecordListWindow2 oLogWin;
        protected Vulcan.__Symbol sNoAccess;
        protected LogRecordManagerSimpleLogs oLogRecordManager;	

        public override bool Export2Excel()
        {
            return oLogWin.Export2Excel();
        }

        public override bool Export2Word()
        { 
            return ((Vo.Library.ListWindowCommon)oLogWin).Export2Word();
        }


        public override bool Load(DBRecord oItem, bool lForceReload)
        {
            string sKey = "";
            string fromwhere = "";
            string tableName = "";

            Torvoza.Galtenix.Classes.DBItem testItem = (Torvoza.Galtenix.Classes.DBItem)oItem;

            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
                testItem.GetLastChanged();

            // The base load is always forced, whatever lForceReload says. If it fails, no log rows
            // are loaded.
            if (!base.Load(oItem, true))
                return false;		

            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                oLogWin.Items = new __Array();
            }
            else
            {
                SearchViewWindowResult oSearch = new SearchViewWindowResult(0, oProject);
                // The key is the item's instance variable named by sNoAccess. It is handed to the
                // log queries as the parameter of the search's where condition.
                sKey = (string)VulcanRTFuncs.Functions.IVarGet(oItem, (string)sNoAccess);
                oSearch.AddWhereCondition("AND", "REPLACE_WITH_OLD_FIELD_ID ILIKE ?", new __Array(__Usual.op_Implicit(sKey)), "", "", "");
                
                __Array aAllParams = new __Array();

                GetLogQueryInfo[] queries = oLogRecordManager.GetLogQuery(oSearch);
                bool first = true;

                foreach(GetLogQueryInfo queryInfo in queries)
                {
                    if(!first)
                        fromwhere += " UNION ALL ";

                    fromwhere += queryInfo.SelectPart + " " + queryInfo.FromPart + " " + queryInfo.WherePart;

                    // Parameters are appended in the same order as the query parts, select before
                    // from/where, so the positional placeholders line up across the union.
                    global::Library.Functions.AAppend( aAllParams, queryInfo.SelectParams );
                    global::Library.Functions.AAppend( aAllParams, queryInfo.FromWhereParams );	

                    first = false;

                }

                // The limit applies to the whole union, so at most 30 rows, newest first, come
                // from all log sources together.
                fromwhere += " ORDER BY time DESC LIMIT 30";
		
                Vo.Library.SQLQuery oToDo = new Vo.Library.SQLQuery(oProject.Connection, fromwhere, aAllParams, false);

                // On failure the list keeps its previous items.
                if (!oToDo.Success)
                {
                    oToDo.Close();
                    return false;
                }

                __Array aLogData = new __Array();
                while (!oToDo.EOF)
                {
                    tableName = (string)oToDo.FieldGetByName("tablename");

                    // The tablename column tells the manager which log source the row came from,
                    // and built records are added to aLogData.
                    oLogRecordManager.BuildLogRecord(oToDo, tableName, aLogData);
                    oToDo.Skip(1);
                }
                oToDo.Close();
		
                oLogWin.Items = aLogData;
            }			
            return true;
        }

    }
}
