/*
 * Deletes a stored row by its key columns, using the values the row had when read, so a row with
 * an edited key is still found.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class DefaultDeletePersister : IPersister
    {
        private readonly SettingsTable mapping;

        public DefaultDeletePersister(SettingsTable mapping)
        {
            this.mapping = mapping;
        }

        public virtual bool Persist(SettingsRow row)
        {
            // Key columns other than multi-select ones are joined as "col = ?" with AND; Aggregate
            // throws if there is no key column.
            string deleteText =
                string.Format("DELETE FROM {0} WHERE {1}",
                    this.mapping.TableName,
                    this.mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Where(x => x.IsA<KeySettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + " AND " + x2));

            var parameters = new List<object>();
            // Parameters are added in Columns order to line up with the placeholders.
            // OriginalValues is indexed in step with Columns.
            for (int i = 0; i < this.mapping.Columns.Count(); i++)
            {
                var column = this.mapping.Columns.ElementAt(i);
                if (column.IsA<KeySettingsColumn>())
                {
                    string value = row.OriginalValues.ElementAt(i);
                    parameters.Add(column.GetParameterFor(value));
                }
            }

            return CSQLQuery.ExecuteNoneQuery(deleteText, parameters.ToArray());
        }
    }
}
