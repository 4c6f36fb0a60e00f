/*
 * Deletes one row of a project-scoped settings table. The row is matched by its key columns'
 * original values and by the project id given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ProjectDeletePersister : IPersister
    {
        private readonly SettingsTable mapping;
        private readonly string projectId;

        public ProjectDeletePersister(SettingsTable mapping, string projectId)
        {
            this.mapping = mapping;
            this.projectId = projectId;
        }

        public bool Persist(SettingsRow row)
        {
            // Aggregate throws when the table has no key column.
            var query = string.Format(
                "DELETE FROM {0} WHERE {1} AND project_id = ?",
                this.mapping.TableName,
                this.mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Where(x => x.IsA<KeySettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + " AND " + x2));

            List<object> tableParameters = new List<object>();

            for (int i = 0; i < mapping.Columns.Count(); i++)
            {
                var column = mapping.Columns.ElementAt(i);

                if (column.IsA<KeySettingsColumn>())
                {
                    // Original values are used, so a row whose key was edited is still found under
                    // its stored key.
                    var newValue = row.OriginalValues.ElementAt(i);
                    tableParameters.Add(column.GetParameterFor(newValue));
                }
            }

            // project_id is the last placeholder in the query, so it is appended after every key
            // parameter.
            tableParameters.Add(this.projectId);

            return Library.CSQLQuery.ExecuteNoneQuery(query, tableParameters.ToArray<object>());
        }
    }
}
