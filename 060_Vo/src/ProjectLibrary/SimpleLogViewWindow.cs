/*
 * Shows, in an embedded list window, the log records that match the loaded item. Load runs the
 * base load, then reads the item value named by sNoAccess, binds it into a filter and asks the log
 * manager for queries. It joins them with UNION ALL, runs the union and has the manager build one
 * record per row into the list. Excel and Word export are delegated to the same list.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;

namespace ProjectLibrary
{
    public class SimpleLogViewWindow : DBItemDetailWindow
    {
        protected DBRecordListWindow2 oLogWin;
        /// <summary>
        /// Names the item ivar whose value is bound as the filter parameter.
        /// </summary>
        protected Vulcan.__Symbol sNoAccess;
        protected LogRecordManagerSimpleLogs oLogRecordManager;

        public override bool Export2Excel()
        {
            // Both exports work on the log list, not on the detail fields.
            bool success = oLogWin.Export2Excel();
            return success;
        }

        public override bool Export2Word()
        {
            bool success = oLogWin.Export2Word();
            return success;
        }

        public override bool Load(DBRecord oItem, bool lForceReload)
        {
            DBItem oLogItem;
            SearchViewWindowResult SearchWindowResult;
            string cNoAccess = "";
            string cTables = "";
            string cTableName = "";
            oLogItem = (DBItem) oItem;
            if (!Empty(__Usual.op_Implicit(oItem)))
            {
                oLogItem.GetLastChanged();
            }
            // The base load is forced to reload; if it fails, false is returned and the list is
            // left as it was.
            if (!base.Load(oItem, true))
            {
                return false;
            }
            // An empty item clears the list and still counts as success.
            if (Empty(__Usual.op_Implicit(oItem)))
            {
                ((DBRecordListWindowCommon) oLogWin).Items = new __Array(new __Usual[0]);
                return true;
            }
            SearchWindowResult = new SearchViewWindowResult(0, oProject);
            // The value is read by the ivar name in sNoAccess and becomes the single ILIKE
            // parameter.
            cNoAccess = (string) IVarGet(oItem, (string) sNoAccess);
            SearchWindowResult.AddWhereCondition("AND", "REPLACE_WITH_OLD_FIELD_ID ILIKE ?", new __Array(new __Usual[] { (__Usual) cNoAccess }), "", "", "");
            var aParams = new __Array(new __Usual[0]);
            var aQueries = oLogRecordManager.GetLogQuery(SearchWindowResult);
            // In each query entry, elements 0-2 are joined by spaces into the SELECT text and
            // element 3 holds its parameters. Parameters are appended in the same order, so the
            // placeholders line up. Two entries give "q1 UNION ALL q2 ORDER BY time DESC LIMIT
            // 30".
            uint iLast = ALen(aQueries);
            for (uint i = 1; i <= iLast; ++i)
            {
                if (i > 1)
                {
                    cTables += " UNION ALL ";
                }
                var aQuery = (__Array) aQueries.__GetElement((int) i - 1);
                cTables = (string) ((__Usual) cTables + (aQuery.__GetElement(0) + (__Usual) " " + aQuery.__GetElement(1) + (__Usual) " " + aQuery.__GetElement(2)));
                Library.Functions.AAppend(aParams, (__Array) aQuery.__GetElement(3));
            }
            // ORDER BY and LIMIT apply to the whole union, so at most 30 of the newest rows come
            // back.
            cTables += " ORDER BY time DESC LIMIT 30";
            var oQuery = new SQLQuery(oProject.Connection, (__Usual) cTables, (__Usual) aParams, oProject.Debug, (__Usual) false);
            // A failed query is closed and false is returned; the list keeps its old items.
            if (!oQuery.Success) {
                ((cSQLSelect) oQuery).Close();
                return false;
            }
            var aItems = new __Array(new __Usual[0]);
            while (!((cSQLSelect) oQuery).EOF)
            {
                // Each row's tablename tells the manager which table the row came from;
                // BuildLogRecord appends records to aItems.
                cTableName = (string) ((cSQLSelect) oQuery).FieldGetByName("tablename");
                oLogRecordManager.BuildLogRecord(oQuery, cTableName, aItems);
                ((cSQLSelect) oQuery).Skip(1);
            }
            ((cSQLSelect) oQuery).Close();
            ((DBRecordListWindowCommon) oLogWin).Items = aItems;
            // Success only after the query was read to EOF, closed and its records put in the
            // list.
            return true;
        }
    }
}
