/*
 * Reads and writes one value in a row picked by a caller-given WHERE clause, outside the settings
 * table mapping. GetInitialValue selects the column and Persist updates it with a parameter from
 * the inherited GetParameterFor. Both put the table, column and clause straight into the SQL text,
 * so they hit the same rows.
 */
using System.Collections.Generic;
using System.Data;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Settings.Model.Persisters;

namespace Torvoza.Galtenix.Settings.Model
{
    public class ExtraColumn : SettingsColumn
    {
        private readonly string tableName;
        private readonly string whereClause;

        public ExtraColumn(string tableName, string columnName, string whereClause, string columnLabel, string helptext, DbType dataType)
            : base(columnName, columnLabel, dataType)
        {
            this.tableName = tableName;
            this.whereClause = whereClause;
            HelpText = helptext;
        }

        public string GetInitialValue()
        {
            string selectFrom = string.Format("SELECT {1} FROM {0} WHERE {2}", tableName, ColumnName, whereClause);

            string result = null;
            using (CSQLQuery query = CSQLQuery.ExecuteQuery(selectFrom))
            {
                // When several rows match, the loop keeps the last row's value; when none match,
                // result stays null.
                while (!query.EOF)
                {
                    result = query.FieldGetStringByName(ColumnName);
                    query.Skip(1);
                }
            }

            // A blank or whitespace result is returned as null, e.g. "  " -> null.
            return string.IsNullOrWhiteSpace(result) ? null : result;
        }

        public void Persist(string value)
        {
            // Only the value goes in as a parameter; the WHERE text is the same one
            // GetInitialValue uses.
            string query = string.Format("UPDATE {0} SET {1} = ? WHERE {2}", tableName, ColumnName, whereClause);
            var parameters = new List<object>
                {
                    this.GetParameterFor(value)
                };

            CSQLQuery.ExecuteNoneQuery(query, parameters.ToArray());
        }
    }
}
