/*
 * Looks up, for a list of item ids, who last edited each item and when, both overall and per
 * dynamic field. GetLog runs the two queries, keeps only the ids present in both results and
 * combines them into LogData. Table and key column names depend on whether T is Article, and ids
 * are inlined into the SQL as quoted literals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

using Domain;

namespace SYVARO.ExcelExport.Attributes
{
    public class LogService<T>  where T : DbParametricItem, new()
    {
        private string StandardLogTable
        {
            get
            {
                // For articles the standard and dynamic logs read the same table; the dynamic
                // query differs only by its per-field partition and its flag_no filter.
                if (typeof (T) == typeof (Article)) return "log_article";
                return "log_room";
            }
        }

        private string DynamicLogTable
        {
            get
            {
                if (typeof(T) == typeof(Article)) return "log_article";
                return "log_rfp_data_room";
            }
        }

        private string AttributeId
        {
            get
            {
                if (typeof (T) == typeof (Article)) return "article_id";
                return "room";
            }
        }

        public IDictionary<string, LogData> GetLog(IList<string> ids)
        {
            var standard = GetStandardLog(ids);
            var dynamic = GetDynamicLog(ids);

            var result = new Dictionary<string,LogData>();
            foreach (string id in ids)
            {
                // An id missing from either log is left out entirely. An item with standard edits
                // but no field edits therefore gets no log at all, and its sheet rows show no
                // email or time.
                if(standard.ContainsKey(id) && dynamic.ContainsKey(id)) result.Add(id, new LogData(standard[id], dynamic[id]));
            }

            return result;
        }

        private static string QuoteLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        private IDictionary<string, LogDataPoint> GetStandardLog(IList<string> ids)
        {

            // ROW_NUMBER ordered by time descending keeps the newest row per item. The left join
            // keeps rows whose user is not found, and COALESCE puts a fixed fallback email in
            // their place.
            const string sql =
                @"WITH aggregation AS (SELECT l.username, l.{0}, l.time, ROW_NUMBER() OVER(partition by l.{0} ORDER by l.time DESC) as row_number FROM {1} l) " +
                @"SELECT a.time as time, a.row_number, COALESCE(u.email, 'admin@mail.example') as email, a.{0} as itemkey FROM aggregation a " +
                @"LEFT JOIN users u ON a.username = u.username " +
                @"WHERE a.row_number = 1 AND a.{0} IN ({2})";

            // As in GetDynamicLog, ids must not be empty, because Aggregate without a seed throws
            // on an empty list.
            CSQLQuery result = CSQLQuery.ExecuteQuery(sql.FormatWith(AttributeId, StandardLogTable, ids.Select(QuoteLiteral).Aggregate((s, x) => s + "," + x)));

            var log = new Dictionary<string, LogDataPoint>();
            foreach (DataRow row in result.GetResultTable().Rows)
            {
                // Email and time are kept as text from ToString, and AttributeSheetWriter writes
                // them into cells as they are.
                log.Add(row["itemkey"].ToString(), new LogDataPoint(row["email"].ToString(), row["time"].ToString()));
            }

            return log;
        }

        private IDictionary<string, IDictionary<DynFieldIdentifier, LogDataPoint>> GetDynamicLog(IList<string> ids)
        {

            // Partitions by item and all four field numbers, so each field of each item keeps its
            // latest edit; rows with a null flag_no have no field and are dropped.
            const string sql =
                @"WITH aggregation AS (SELECT l.username, l.{0}, l.flag_no, l.group_no, l.group_element_no, l.field_no, l.time, ROW_NUMBER() OVER(partition by l.{0}, l.flag_no, l.group_no, l.group_element_no, l.field_no ORDER by l.time DESC) as row_number FROM {1} l) " +
                @"SELECT a.time as time, a.row_number, a.flag_no, a.group_no, a.group_element_no, a.field_no, COALESCE(u.email, 'admin@mail.example') as email, a.{0} as itemkey FROM aggregation a " +
                @"LEFT JOIN users u ON a.username = u.username " +
                @"WHERE a.row_number = 1 AND a.{0} IN ({2}) AND a.flag_no IS NOT NULL";

            string query = sql.FormatWith(AttributeId, DynamicLogTable, ids.Select(QuoteLiteral).Aggregate((s, x) => s + "," + x));

            CSQLQuery result = CSQLQuery.ExecuteQuery(ProjectBase.CurrentInstance.Connection, query);

            var log = new Dictionary<string, IDictionary<DynFieldIdentifier, LogDataPoint>>();
            foreach (DataRow row in result.GetResultTable().Rows)
            {
                string id = row["itemkey"].ToString();
                if(!log.ContainsKey(id)) log.Add(id, new Dictionary<DynFieldIdentifier, LogDataPoint>());

                // The identifier is the key of the inner dictionary, so lookups by
                // AttributeSheetWriter depend on DynFieldIdentifier's Equals and GetHashCode.
                DynFieldIdentifier identifier = DynFieldIdentifier.FromRow(row);
                log[id].Add(identifier, new LogDataPoint(row["email"].ToString(), row["time"].ToString()));
            }

            return log;
        }
    }
}
