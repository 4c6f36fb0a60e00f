/*
 * Inserts one link row per comma-separated entry of a row's value column, pairing each entry with
 * the row's key column value. Each entry runs as its own statement. The first statement that fails
 * ends the loop and returns false, and the remaining entries are not tried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ManyToManyInsertPersister : BaseManyToManyPersister
    {
        public ManyToManyInsertPersister(SettingsTable mapping, ISettingsColumn key, ISettingsColumn value)
            : base(mapping, key, value)
        {
        }

        public override bool Persist(SettingsRow row)
        {
            // Example: a value cell "3,,7" splits into "3", "", "7". The blank entry is skipped
            // below, so two rows are inserted.
            var values = this.ExtractFrom(row.Values, ValueColumn).Split(',').ToList();
            var keys = this.ExtractFrom(row.Values, KeyColumn);

            // With no key value nothing is inserted, and the call still counts as a success.
            if (string.IsNullOrWhiteSpace(keys))
                return true;

            foreach (var value in values.Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                string query;
                List<object> parameters = new List<object> { keys, value };

                // When the column defines a select expression, the mapped id is taken from that
                // expression in a subselect. The key and the entry are still both passed as
                // parameters.
                if (!string.IsNullOrEmpty(this.ValueColumn.SelectMappingColumnId))
                {
                    query = "INSERT INTO " + ValueColumn.TableName + " (" + ValueColumn.KeyColumnName + ", " + ValueColumn.ColumnName + ") SELECT ?, (" + ValueColumn.SelectMappingColumnId + ");";
                }
                else
                {
                    query = "INSERT INTO " + ValueColumn.TableName + " (" + ValueColumn.KeyColumnName + ", " + ValueColumn.ColumnName + ") VALUES(?, ?)";
                }

                if (!CSQLQuery.ExecuteNoneQuery(query, parameters.ToArray()))
                    return false;
            }
            return true;
        }
    }
}
