/*
 * Updates one row of a project-scoped settings table. Every column that is not multi-select is set
 * from the row's current values. The row is located by its key columns' original values plus the
 * project id. Parameters must follow placeholder order: the SET values first, then the key values,
 * then the project id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ProjectUpdatePersister : IPersister
    {
        private SettingsTable mapping;
        private string projectId;

        public ProjectUpdatePersister(SettingsTable mapping, string projectId)
        {
            this.mapping = mapping;
            this.projectId = projectId;
        }

        public bool Persist(SettingsRow row)
        {
            var query = string.Format(
                "UPDATE {0} SET {1} WHERE {2} AND project_id = ?",
                this.mapping.TableName,
                this.mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + ", " + x2),
                this.mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Where(x => x.IsA<KeySettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + " AND " + x2));

            List<object> tableParameters = new List<object>();

            // The first pass fills the SET placeholders, including those of key columns, so an
            // edited key is written with its new value.
            for (int i = 0; i < this.mapping.Columns.Count(); i++)
            {
                var column = this.mapping.Columns.ElementAt(i);

                if (!column.IsA<MultiSelectSettingsColumn>())
                {
                    var newValue = row.Values.ElementAt(i);
                    tableParameters.Add(column.GetParameterFor(newValue));
                }
            }

            // The second pass fills the WHERE placeholders from the original values. Example: a
            // key changed from 5 to 6 gives SET key = 6 WHERE key = 5.
            for (int i = 0; i < this.mapping.Columns.Count(); i++)
            {
                var column = this.mapping.Columns.ElementAt(i);

                if (!column.IsA<MultiSelectSettingsColumn>())
                {
                    if (column.IsA<KeySettingsColumn>())
                    {
                        var newValue = row.OriginalValues.ElementAt(i);
                        tableParameters.Add(column.GetParameterFor(newValue));
                    }
                }
            }

            tableParameters.Add(this.projectId);

            return Library.CSQLQuery.ExecuteNoneQuery(query, tableParameters.ToArray<object>());
        }
    }
}
