/*
 * Turns an edit of a many-to-many value column into a delete of the entries that disappeared and
 * an insert of the entries that appeared. It compares the comma-separated old and new cells. It
 * then builds a synthetic row whose original values hold the removed list and whose current values
 * hold the added list. That row goes first to the delete persister and then to the insert
 * persister.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ManyToManyUpdatePersister : BaseManyToManyPersister
    {
        public ManyToManyUpdatePersister(SettingsTable mapping, ISettingsColumn key, ISettingsColumn value)
            : base(mapping, key, value)
        {
        }

        public override bool Persist(SettingsRow row)
        {
            // The key is read from the original values only, and the synthetic row carries that
            // same key in both its original and current values.
            var keys = this.ExtractFrom(row.OriginalValues, KeyColumn);
            var oldValues = this.ExtractFrom(row.OriginalValues, ValueColumn).Split(',');
            var newValues = this.ExtractFrom(row.Values, ValueColumn).Split(',');

            int keyColumnIndex = this.Mapping.Columns.ToList().IndexOf(KeyColumn);
            int valueColumnIndex = this.Mapping.Columns.ToList().IndexOf(ValueColumn);

            // Example: old "1,2,3" and new "2,4" give removed "1,3" and added "4".
            var removedValues = oldValues.Where(x => !newValues.Contains(x)).ToList();
            var addedValues = newValues.Where(x => !oldValues.Contains(x)).ToList();

            var removeValues = removedValues.Any() ? removedValues.Aggregate((x1, x2) => x1 + "," + x2) : string.Empty;
            var addValues = addedValues.Any() ? addedValues.Aggregate((x1, x2) => x1 + "," + x2) : string.Empty;

            var originalValues = new List<string>();
            var updatedValues = new List<string>();
            // Only the key and value positions of the synthetic row carry data; every other
            // position is an empty string.
            for (int i = 0; i < row.Values.Count(); i++)
            {
                if (i == keyColumnIndex)
                {
                    originalValues.Add(keys);
                    updatedValues.Add(keys);
                }
                else if (i == valueColumnIndex)
                {
                    originalValues.Add(removeValues);
                    updatedValues.Add(addValues);
                }
                else
                {
                    originalValues.Add(string.Empty);
                    updatedValues.Add(string.Empty);
                }
            }
            var updatedRow = new SettingsRow(originalValues, SettingsRowState.Default);
            updatedRow.Edit(updatedValues);

            bool delete = new ManyToManyDeletePersister(Mapping, KeyColumn, ValueColumn).Persist(updatedRow);
            // Both results are stored before they are combined, so the insert still runs when the
            // delete fails.
            bool insert = new ManyToManyInsertPersister(Mapping, KeyColumn, ValueColumn).Persist(updatedRow);

            return delete && insert;
        }
    }
}
