/*
 * Reads the rows of one log table for an entity and turns each into a LegacyLogEntry, newest
 * first. The table and its entity id column are given by name. The Settings flag decides whether
 * the optional field, action, old value and new value columns are selected. Rows with a flag
 * number are treated as dynamic GUI data, labelled through the window cache and valued from their
 * typed columns. Other rows use the plain columns or fixed labels.
 */
using System;
using System.Collections.Generic;
namespace Domain.Services.Log {
    using Domain.DynGui;
    using Infrastructure.Data;
    using Torvoza.Galtenix.Language;

    /// <summary>
    /// Reads the log tables to parse those log rows into <see cref="LegacyLogEntry"/> objects.
    /// As this analysing parses out legacy log rows from older entries as well, it can't load the proper data.
    /// It will make up stuff and may show incorrect data, but shows its best guess of what the user intented when the
    /// log entry was created.
    /// </summary>
    public class LegacyLogRelationAnalyzer : ILogPartDescriptor {
        private readonly WindowCache dynCache;
        /// <summary>
        /// Column holding the entity id, used in the select list, in the WHERE clause and to read
        /// each row back.
        /// </summary>
        private readonly string entityIdColName;
        private readonly string logRelationName;

        public LegacyLogRelationAnalyzer(WindowCache dynCache, string entityIdColName, string logRelationName) {
            this.dynCache = dynCache;
            this.entityIdColName = entityIdColName;
            this.logRelationName = logRelationName;

            // Settings start with HasActionAndField false, so the optional columns are left out
            // until a caller turns it on.
            this.Settings = new LegacyLogSettings();
        }

        public LegacyLogSettings Settings { get; private set; }

        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer) {
            // The user info is the joined user's first and last name when a user row matches, else
            // the raw log username. A missing first name adds no stray space, because
            // concatenating NULL yields NULL in standard SQL.
            var fields = $"log.id, log.{entityIdColName}, CASE WHEN u.username IS NOT NULL THEN COALESCE(u.first_name || ' ', '') || COALESCE(u.last_name, '') ELSE log.username END AS userinfo, log.time";
            if (this.Settings.HasActionAndField) {
                fields += ", log.field, log.action, log.old_value, log.new_value";
            }

            fields +=
                ", log.flag_no, log.group_no, log.group_element_no, log.field_no, log.old_text_data, log.old_html_data, log.old_numeric_data, log.old_logical_data, log.new_text_data, log.new_html_data, log.new_numeric_data, log.new_logical_data, log.note, cl.name AS change_list";

            // The entity id is bound as the :entityId parameter, and rows are ordered newest
            // first.
            var query = $@"
                SELECT {fields} 
                FROM {logRelationName} log 
                LEFT JOIN change_list cl ON cl.id = log.change_list 
                LEFT JOIN users u USING (username) 
                WHERE {entityIdColName} = :entityId 
                ORDER BY time DESC";

            var logEntries = new List<LegacyLogEntry>();

            var queryRes = executer.ExecuteQuery(query, new Dictionary<string, object> { { "entityId", id } });

            // Each pass builds one entry, and Skip(1) moves to the next row; without it the loop
            // would not end.
            while (!queryRes.EOF) {
                // An empty note or change list is stored as null. The time cast needs a non-null
                // timestamp in every row.
                var logEntry = new LegacyLogEntry {
                    LogEntryId = queryRes.FieldGetIntByName("id"),
                    EntityIdInLog = queryRes.FieldGetIntByName(this.entityIdColName),
                    Time = (DateTime) queryRes.FieldGetObjectByName("time"),
                    UserInfo = queryRes.FieldGetStringByName("userinfo"),
                    ChangeNote = string.IsNullOrEmpty(queryRes.FieldGetStringByName("note"))
                                     ? null
                                     : queryRes.FieldGetStringByName("note"),
                    ChangeList = string.IsNullOrEmpty(queryRes.FieldGetStringByName("change_list"))
                                     ? null
                                     : queryRes.FieldGetStringByName("change_list")
                };

                // An empty flag_no marks a plain row. Reading old_value and new_value only when
                // the flag is set matches the columns that were selected.
                if (string.IsNullOrEmpty(queryRes.FieldGetStringByName("flag_no"))) {
                    logEntry.Field = this.GetFieldLabel(queryRes);
                    logEntry.Action = this.GetActionLabel(queryRes);
                    logEntry.OldValue = this.Settings.HasActionAndField
                                            ? queryRes.FieldGetStringByName("old_value")
                                            : string.Empty;
                    logEntry.NewValue = this.Settings.HasActionAndField
                                            ? queryRes.FieldGetStringByName("new_value")
                                            : string.Empty;
                } else {
                    // Dynamic rows take their label from the window cache, keyed by flag, group,
                    // element and field number.
                    logEntry.Field = this.GetDynDataFieldLabel(queryRes);
                    logEntry.Action = this.GetDynDataActionLabel(queryRes);
                    logEntry.OldValue = this.GetDynDataLogValue(queryRes.FieldGetStringByName("old_text_data"),
                        queryRes.FieldGetObjectByName("old_numeric_data"),
                        queryRes.FieldGetBoolByName("old_logical_data"));
                    logEntry.NewValue = this.GetDynDataLogValue(queryRes.FieldGetStringByName("new_text_data"),
                        queryRes.FieldGetObjectByName("new_numeric_data"),
                        queryRes.FieldGetBoolByName("new_logical_data"));
                }

                logEntries.Add(logEntry);

                queryRes.Skip(1);
            }

            return logEntries;
        }

        private string GetActionLabel(ISqlEnumerableResult queryRes) {
            if (this.Settings.HasActionAndField) {
                return queryRes.FieldGetStringByName("action");
            }

            return Language.GetLang("LANG_CHANGE");
        }

        /// <summary>
        /// Without the field column there is no source for a label, so an error text is returned.
        /// </summary>
        private string GetFieldLabel(ISqlEnumerableResult queryRes) {
            if (this.Settings.HasActionAndField) {
                return queryRes.FieldGetStringByName("field");
            }

            return "Error: Unable to get field. No dyn flag or field setup.";
        }

        private string GetDynDataActionLabel(ISqlEnumerableResult queryRes) {
            return Language.GetLang("LANG_CHANGE");
        }

        private string GetDynDataFieldLabel(ISqlEnumerableResult queryRes) {
            var flagNo = queryRes.FieldGetStringByName("flag_no");
            var groupNo = queryRes.FieldGetStringByName("group_no");
            var elementNo = queryRes.FieldGetStringByName("group_element_no");
            var fieldNo = queryRes.FieldGetStringByName("field_no");

            var fieldInfo = this.dynCache.GetField(flagNo, groupNo, elementNo, fieldNo);

            return fieldInfo != null
                       ? fieldInfo.FieldFlagNameWithoutDatatypeInfo
                       : $"Error: Unable to get field info {flagNo}:{groupNo}:{elementNo}:{fieldNo}";
        }

        /// <summary>
        /// Uses the same order as for dynamic data versions: text, then number, then true. Only
        /// null or DBNull numbers are skipped, so a stored 0 shows as 0.
        /// </summary>
        private string GetDynDataLogValue(string textData, object numericData, bool logicalData) {
            if (!string.IsNullOrEmpty(textData)) {
                return textData;
            }

            if (numericData != null && !(numericData is DBNull)) {
                return numericData.ToString();
            }

            if (logicalData) {
                return Language.GetLang("LANG_YES");
            }

            return string.Empty;
        }

        /// <summary>
        /// Describes which optional columns the log table has.
        /// </summary>
        public class LegacyLogSettings {
            public bool HasActionAndField { get; set; }
        }
    }
}
