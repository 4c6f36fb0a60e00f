/*
 * Updates a stored row. SET writes every non-multi-select column from the current Values, and
 * WHERE matches key columns against OriginalValues, so a changed key is updated in place.
 * Parameters are added in two passes in the placeholder order: SET values first, then keys.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class DefaultUpdatePersister : IPersister
    {
        private readonly SettingsTable mapping;

        public DefaultUpdatePersister(SettingsTable mapping)
        {
            this.mapping = mapping;
        }

        public virtual bool Persist(SettingsRow row)
        {
            // For columns A, K1 (key), K2 (key) this gives "UPDATE t SET A = ?, K1 = ?, K2 = ?
            // WHERE K1 = ? AND K2 = ?" with five parameters.
            string updateText =
                string.Format("UPDATE {0} SET {1} WHERE {2}",
                    this.mapping.TableName,
                    this.mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + ", " + x2),
                    this.mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Where(x => x.IsA<KeySettingsColumn>())
                        .Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + " AND " + x2));

            var parameters = new List<object>();
            for (int i = 0; i < this.mapping.Columns.Count(); i++)
            {
                var column = this.mapping.Columns.ElementAt(i);
                if (column.IsA<MultiSelectSettingsColumn>())
                {
                    continue;
                }

                // A combo cell holds the display label, which is mapped back to its stored Data.
                // First throws if no choice has that label.
                if (column.IsA<ComboSettingsColumn>())
                {
                    string label = row.Values.ElementAt(i);
                    var value = ((ComboSettingsColumn)column).Values.First(v => v.Label == label);
                    parameters.Add(column.GetParameterFor(value.Data));
                }
                else
                {
                    string value = row.Values.ElementAt(i);
                    parameters.Add(column.GetParameterFor(value));
                }
            }

            // The second pass fills the WHERE placeholders from the original key values.
            for (int i = 0; i < this.mapping.Columns.Count(); i++)
            {
                var column = this.mapping.Columns.ElementAt(i);
                if (column.IsA<MultiSelectSettingsColumn>())
                {
                    continue;
                }

                if (column.IsA<KeySettingsColumn>())
                {
                    string value = row.OriginalValues.ElementAt(i);
                    parameters.Add(column.GetParameterFor(value));
                }
            }

            return CSQLQuery.ExecuteNoneQuery(updateText, parameters.ToArray());
        }
    }
}
