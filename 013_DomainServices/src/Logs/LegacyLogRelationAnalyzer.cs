/*
 * Reads the log rows for one entity directly from a legacy log table and turns each row into a
 * LegacyLogEntry. GetById builds a SQL query whose column list depends on the two Settings flags.
 * It runs the query with the entity id as a bound parameter and walks the result newest first.
 * Rows carrying a dynamic-GUI flag number take their field name from the window cache and their
 * values from the typed dynamic-data columns. Other rows use the plain field, action and value
 * columns when they exist, or fixed fallbacks. Settings must be adjusted before GetById is called,
 * because each call reads them both to build the query and to read the rows.
 */
using System;
using System.Collections.Generic;
using Domain.DynGui;
using Infrastructure.Data;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.Logs
{
    /// <summary>
    /// Log data source for legacy loggin tables
    /// </summary>
    internal class LegacyLogRelationAnalyzer : ILogPartDescriptor
    {
        private readonly WindowCache dynCache;
        /// <summary>
        /// Inserted into the SQL text in the select list and the WHERE clause, and also used to
        /// read the id column back from each row.
        /// </summary>
        private readonly string entityIdColName;
        /// <summary>
        /// Table name placed in the FROM clause under the alias log.
        /// </summary>
        private readonly string logRelationName;

        /// <summary>
        /// Instantiate object for querying log relation
        /// </summary>
        /// <param name="dynCache">Cache for dynamic fields</param>
        /// <param name="entityIdColName">Column name of the relation id in the log relation</param>
        /// <param name="logRelationName">Log relation name</param>
        public LegacyLogRelationAnalyzer(WindowCache dynCache, string entityIdColName, string logRelationName)
        {
            this.dynCache = dynCache;
            this.entityIdColName = entityIdColName;
            this.logRelationName = logRelationName;
            // The defaults mean no action and field columns, but dynamic-GUI columns present.
            this.Settings = new LegacyLogSettings();
        }

        /// <summary>
        /// Legacy log settings
        /// </summary>
        public LegacyLogSettings Settings { get; private set; }

        /// <summary>
        /// Returns LogEntries from queried log relation
        /// </summary>
        /// <param name="id">Identifies unique log entires</param>
        /// <param name="executer">Sql queryPerformer</param>
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            // User info is the user's first and last name when the username matches a users row,
            // otherwise the raw username stored in the log row. COALESCE is needed because
            // concatenating a null yields null in SQL, which would blank the whole name when one
            // part is missing.
            var userAssignment = "log.id, log." + this.entityIdColName + ", CASE WHEN u.username IS NOT NULL THEN COALESCE(u.first_name || ' ', '') || COALESCE(u.last_name, '') ELSE log.username END AS userinfo, log.time";
            if (this.Settings.HasActionAndField)
            {
                userAssignment += ", log.field, log.action, log.old_value, log.new_value";
            }
            if (this.Settings.HasDynamicGui)
            {
                // These columns exist in the result only when this flag is set, so the row-reading
                // code below checks the same flag before touching them.
                userAssignment += ", log.flag_no, log.group_no, log.group_element_no, log.field_no, log.old_text_data, log.old_html_data, log.old_numeric_data, log.old_logical_data, log.new_text_data, log.new_html_data, log.new_numeric_data, log.new_logical_data ";
            }
            userAssignment += ", log.note, cl.name AS change_list";
            // Rows come back newest first, and the entity id is bound as the :entityId parameter
            // rather than written into the text.
            var sQuery = @"
                SELECT " + userAssignment + @" 
                FROM " + this.logRelationName + " log " +
                          @"LEFT JOIN change_list cl ON cl.id = log.change_list 
                LEFT JOIN users u USING (username) 
                WHERE " + this.entityIdColName + @" = :entityId 
                ORDER BY time DESC";
            var logEntries = new List<LegacyLogEntry>();
            var queryRes = executer.ExecuteQuery(sQuery, new ParamDictionary
            {
                {"entityId", id}
            });
            // The result is read cursor-style: each pass reads the current row, and Skip(1)
            // advances until EOF.
            while (!queryRes.EOF)
            {
                // Empty note and change-list values are normalized to null, so callers see a
                // single kind of absence.
                var logEntry = new LegacyLogEntry
                {
                    LogEntryId = queryRes.FieldGetIntByName("id"),
                    EntityIdInLog = queryRes.FieldGetIntByName(this.entityIdColName),
                    Time = (DateTime) queryRes.FieldGetObjectByName("time"),
                    UserInfo = queryRes.FieldGetStringByName("userinfo"),
                    ChangeNote = (string.IsNullOrEmpty(queryRes.FieldGetStringByName("note"))) ? null : queryRes.FieldGetStringByName("note"),
                    ChangeList = (string.IsNullOrEmpty(queryRes.FieldGetStringByName("change_list"))) ? null : queryRes.FieldGetStringByName("change_list")
                };
                var flagNo = string.Empty;
                if (this.Settings.HasDynamicGui)
                {
                    flagNo = queryRes.FieldGetStringByName("flag_no");
                }
                // Without dynamic-GUI columns, flagNo stays empty and every row takes this plain
                // branch; with those columns, a row with no flag number takes it too.
                if (string.IsNullOrEmpty(flagNo))
                {
                    logEntry.Field = this.GetFieldLabel(queryRes);
                    logEntry.Action = this.GetActionLabel(queryRes);
                    // Without action and field columns, both values are empty strings and the
                    // field label is the fixed error text.
                    logEntry.OldValue = this.Settings.HasActionAndField ? queryRes.FieldGetStringByName("old_value") : string.Empty;
                    logEntry.NewValue = this.Settings.HasActionAndField ? queryRes.FieldGetStringByName("new_value") : string.Empty;
                }
                else
                {
                    logEntry.Field = this.GetDynDataFieldLabel(queryRes);
                    logEntry.Action = this.GetDynDataActionLabel();
                    // Old and new values each come from their own column set, using the same text,
                    // numeric, logical precedence.
                    logEntry.OldValue = this.GetDynDataLogValue(queryRes.FieldGetStringByName("old_text_data")
                    , queryRes.FieldGetObjectByName("old_numeric_data")
                    , queryRes.FieldGetBoolByName("old_logical_data"));
                    logEntry.NewValue = this.GetDynDataLogValue(queryRes.FieldGetStringByName("new_text_data")
                    , queryRes.FieldGetObjectByName("new_numeric_data")
                    , queryRes.FieldGetBoolByName("new_logical_data"));
                }

                logEntries.Add(logEntry);
                // Advancing here is required; without it the loop would never reach EOF.
                queryRes.Skip(1);
            }

            return logEntries;
        }

        private string GetActionLabel(ISqlEnumerableResult queryRes)
        {
            if (this.Settings.HasActionAndField)
            {
                return queryRes.FieldGetStringByName("action");
            }

            return Language.GetLang("LANG_CHANGE");
        }

        private string GetFieldLabel(ISqlEnumerableResult queryRes)
        {
            if (this.Settings.HasActionAndField)
            {
                return queryRes.FieldGetStringByName("field");
            }

            // Shown as the field label when the table has no action and field columns and the row
            // has no flag number.
            return "Error: Unable to get field. No dyn flag or field setup.";
        }

        private string GetDynDataActionLabel()
        {
            return Language.GetLang("LANG_CHANGE");
        }

        private string GetDynDataFieldLabel(ISqlEnumerableResult queryRes)
        {
            var flagNo = queryRes.FieldGetStringByName("flag_no");
            var groupNo = queryRes.FieldGetStringByName("group_no");
            var groupElementNo = queryRes.FieldGetStringByName("group_element_no");
            var fieldNo = queryRes.FieldGetStringByName("field_no");
            var field = this.dynCache.GetField(flagNo, groupNo, groupElementNo, fieldNo);
            if (field != null)
            {
                return field.FieldFlagNameWithoutDataTypeInfo;
            }

            return "Error: Unable to get field info " + flagNo + ":" + groupNo + ":" + groupElementNo + ":" + fieldNo;
        }

        private string GetDynDataLogValue(string textData, object numericData, bool logicalData)
        {
            if (!string.IsNullOrEmpty(textData))
            {
                return textData;
            }

            // Numeric data arrives as an object and is DBNull for a SQL NULL. Only null counts as
            // unset, so unlike GetLogValue in DynGuiVersionRowAnalyzer, a stored zero is shown as
            // "0".
            if (numericData != null && !(numericData is DBNull))
            {
                // Formatting follows the runtime type of the value and the current culture.
                return numericData.ToString();
            }

            if (logicalData)
            {
                return Language.GetLang("LANG_YES");
            }

            return string.Empty;
        }

        /// <summary>
        /// Wrapper around global settings for the log
        /// </summary>
        public class LegacyLogSettings
        {
            /// <summary>
            /// R&D legacy log data model. Action and Field column exists in the log relation if true, else false.
            /// </summary>
            public bool HasActionAndField { get; set; }

            /// <summary>
            /// Dynamic gui data columns exists in the log relation if true; otherwise false. Default is true at the time of writing
            /// </summary>
            public bool HasDynamicGui { get; set; } = true;
        }
    }
}
