/*
 * Reads change logs from the database and reduces them to the most recent entry per item, giving
 * who changed it and when; when the user is not found, a fixed fallback email is used. GetLog is
 * the entry point. It runs one query against the standard log table and one against the
 * dynamic-field log table, with the requested ids inlined as quoted literals, then joins the two
 * results per id. The generic type only chooses table and key column names, for articles or for
 * rooms. DynFieldIdentifier keys the dynamic fields and is built from a query row or from an
 * attribute's string id, so both sides can be matched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Domain;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Office.ExcelExport.Attributes
{
    /// <summary>
    /// T only selects table and column names through the three properties below; no instance of T
    /// is created here.
    /// </summary>
    public class LogService<T> where T : DbParametricItem, new ()
    {
        private readonly ISqlExecuter sqlExecuter;

        public LogService(ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
        }

        /// <summary>
        /// For Article, both the standard and the dynamic log come from log_article; any other T
        /// uses the room tables.
        /// </summary>
        private string StandardLogTable
        {
            get { return typeof (T) == typeof (Article) ? "log_article" : "log_room"; }
        }

        private string DynamicLogTable
        {
            get { return typeof (T) == typeof (Article) ? "log_article" : "log_rfp_data_room"; }
        }

        /// <summary>
        /// Key column in both log tables. Each query selects it as itemkey, so rows are read the
        /// same way for either type.
        /// </summary>
        private string AttributeId
        {
            get { return typeof (T) == typeof (Article) ? "article_id" : "room"; }
        }

        /// <summary>
        /// Returns an entry only for ids found in both the standard and the dynamic results, so an
        /// item with no dynamic rows whose flag_no is set is left out. ids must be non-empty,
        /// because the id list is built with an unseeded Aggregate that throws on an empty
        /// sequence. ids must also hold no duplicates, or result.Add throws.
        /// </summary>
        public IDictionary<string, LogData> GetLog(IList<string> ids)
        {
            var standardLog = GetStandardLog(ids);
            var dynamicLog = GetDynamicLog(ids);
            var result = new Dictionary<string, LogData>();
            
            foreach (var id in ids)
            {
                if (standardLog.ContainsKey(id) && dynamicLog.ContainsKey(id))
                {
                    result.Add(id, new LogData(standardLog[id], dynamicLog[id]));
                }
            }

            return result;
        }

        /// <summary>
        /// Wraps the value in single quotes and doubles each embedded quote, so ab'c becomes
        /// 'ab''c'; null becomes ''.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        private IDictionary<string, LogDataPoint> GetStandardLog(IList<string> ids)
        {
            // Ranks each item's log rows from newest (row 1) by time and keeps only row 1, giving
            // one row per key. The LEFT JOIN keeps entries whose username has no match in users,
            // and COALESCE supplies the fallback email for them.
            const string selectQuery =
                @"WITH aggregation AS (SELECT l.username, l.{0}, l.time, ROW_NUMBER() OVER(partition by l.{0} ORDER by l.time DESC) as row_number FROM {1} l) " +
                @"SELECT a.time as time, a.row_number, COALESCE(u.email, 'admin@vendor.example') as email, a.{0} as itemkey FROM aggregation a LEFT JOIN users u ON a.username = u.username " +
                @"WHERE a.row_number = 1 AND a.{0} IN ({2})";

            // {0} receives the key column, {1} the table and {2} the comma-joined quoted ids; for
            // example, ids a and b give 'a','b'.
            var query = selectQuery.FormatWith(AttributeId, StandardLogTable, ids.Select(x => ToSqlLiteral(x)).Aggregate((s, x) => s + "," + x));

            var rows = sqlExecuter.ExecuteQuery(query);

            var result = new Dictionary<string, LogDataPoint>();

            foreach (DataRow row in rows)
            {
                // The query yields one row per key, so Add sees each key once. The time is kept as
                // the column's text form, not as a date.
                result.Add(row["itemkey"].ToString(), new LogDataPoint(row["email"].ToString(), row["time"].ToString()));
            }

            return result;
        }

        private IDictionary<string, IDictionary<DynFieldIdentifier, LogDataPoint>> GetDynamicLog(IList<string> ids)
        {
            // Uses the same latest-entry scheme, but the partition is per item and per flag,
            // group, element and field number, so each dynamic field keeps its own newest change.
            // Rows with a null flag_no are dropped.
            const string selectQuery =
                @"WITH aggregation AS (SELECT l.username, l.{0}, l.flag_no, l.group_no, l.group_element_no, l.field_no, l.time, ROW_NUMBER() OVER(partition by l.{0}, l.flag_no, l.group_no, l.group_element_no, l.field_no ORDER by l.time DESC) as row_number FROM {1} l) " +
                @"SELECT a.time as time, a.row_number, a.flag_no, a.group_no, a.group_element_no, a.field_no, COALESCE(u.email, 'admin@vendor.example') as email, a.{0} as itemkey FROM aggregation a LEFT JOIN users u ON a.username = u.username " +
                @"WHERE a.row_number = 1 AND a.{0} IN ({2}) AND a.flag_no IS NOT NULL";

            var query = selectQuery.FormatWith(AttributeId, DynamicLogTable, ids.Select(x => ToSqlLiteral(x)).Aggregate((s, x) => s + "," + x));

            var rows = sqlExecuter.ExecuteQuery(query);

            var result = new Dictionary<string, IDictionary<DynFieldIdentifier, LogDataPoint>>();

            foreach (DataRow row in rows)
            {
                var itemKey = row["itemkey"].ToString();
                // Creates the inner map the first time an item's key appears, since one item's
                // rows can arrive in any order.
                if (!result.ContainsKey(itemKey))
                {
                    result.Add(itemKey, new Dictionary<DynFieldIdentifier, LogDataPoint>());
                }

                var dynFieldIdentifier = DynFieldIdentifier.FromRow(row);

                // The partition leaves one row per field combination and item, so the inner Add
                // gets distinct identifiers.
                result[itemKey].Add(dynFieldIdentifier, new LogDataPoint(row["email"].ToString(), row["time"].ToString()));
            }

            return result;
        }
    }



    /// <summary>
    /// Value key naming one dynamic field by flag, group, element and field numbers; equality
    /// compares all four.
    /// </summary>
    public class DynFieldIdentifier
    {
        private readonly int flagNo;
        private readonly int groupNo;
        private readonly int groupElementNo;
        private readonly int fieldNo;

        private DynFieldIdentifier(int flagNo, int groupNo, int groupElementNo, int fieldNo)
        {
            this.flagNo = flagNo;
            this.groupNo = groupNo;
            this.groupElementNo = groupElementNo;
            this.fieldNo = fieldNo;
        }

        /// <summary>
        /// Returns null instead of throwing when the string id cannot be parsed, so callers must
        /// check for null.
        /// </summary>
        public static DynFieldIdentifier FromAttribute(RelatedDbAttributeDefinitionProxy attribute)
        {
            try
            {
                // Takes the last four '_'-separated parts in reverse order. For an id ending in
                // _1_2_3_4 the list is [4,3,2,1], giving flag 1, group 2, element 3 and field 4.
                // Fewer than four parts makes ids[3] throw, and the catch turns that into null.
                var ids = attribute.StringId.Split('_').AsEnumerable().Reverse().Take(4).Select(x => Convert.ToInt32(x)).ToList();

                return new DynFieldIdentifier(ids[3], ids[2], ids[1], ids[0]);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Expects the four number columns selected by the dynamic query; each value is converted
        /// to int through its string form.
        /// </summary>
        public static DynFieldIdentifier FromRow(DataRow row)
        {
            return new DynFieldIdentifier(
                Convert.ToInt32(row["flag_no"].ToString()),
                Convert.ToInt32(row["group_no"].ToString()),
                Convert.ToInt32(row["group_element_no"].ToString()),
                Convert.ToInt32(row["field_no"].ToString())
                );
        } 

        /// <summary>
        /// Compares all four numbers; null or any object of another type is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            
            if (!(obj is DynFieldIdentifier)) return false;

            var other = obj as DynFieldIdentifier;

            return other.flagNo == flagNo &&
                   other.groupElementNo == groupElementNo &&
                   other.groupNo == groupNo &&
                   other.fieldNo == fieldNo;
        }

        /// <summary>
        /// The product of the four numbers, so equal identifiers give equal hashes; for example, 1,
        /// 2, 3, 4 gives 24.
        /// </summary>
        public override int GetHashCode()
        {
            return fieldNo*flagNo*groupElementNo*groupNo;
        }
    }
}
