/*
 * Inserts one row into a project-scoped settings table, writing every column that is not
 * multi-select plus the project id. Column names, placeholders and parameters all come from the
 * same filtered column list in mapping order. As a result the Nth placeholder receives the Nth
 * column's converted value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ProjectInsertPersister : IPersister
    {
        private SettingsTable mapping;
        private string projectId;

        public ProjectInsertPersister(SettingsTable mapping, string projectId)
        {
            this.mapping = mapping;
            this.projectId = projectId;
        }

        public bool Persist(SettingsRow row)
        {
            var query = string.Format(
                "INSERT INTO {0}({1}, project_id) VALUES ({2}, ?)",
                this.mapping.TableName,
                this.mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Select(x => x.ColumnName).Aggregate((x1, x2) => x1 + "," + x2),
                this.mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Select(x => "?").Aggregate((x1, x2) => x1 + "," + x2));

            List<object> tableParameters = new List<object>();

            for (int i = 0; i < this.mapping.Columns.Count(); i++)
            {
                var column = this.mapping.Columns.ElementAt(i);

                // Values are read by the column's index in the full mapping, so row.Values must
                // line up with mapping.Columns, including the multi-select columns skipped here.
                if (!column.IsA<MultiSelectSettingsColumn>())
                {
                    var newValue = row.Values.ElementAt(i);
                    tableParameters.Add(column.GetParameterFor(newValue));
                }
            }

            // project_id fills the final placeholder, so it is added last.
            tableParameters.Add(this.projectId);

            return Library.CSQLQuery.ExecuteNoneQuery(query, tableParameters.ToArray<object>());
        }
    }
}
