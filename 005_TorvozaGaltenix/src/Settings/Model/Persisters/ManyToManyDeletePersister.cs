/*
 * Removes a row's links from a relation table. BaseManyToManyPersister holds the mapping, the key
 * column and the multi-select value column. ExtractFrom picks a cell by the column's position in
 * Mapping.Columns. ManyToManyDeletePersister splits the original comma-joined value cell and runs
 * one DELETE per item for the original key. It stops at the first statement that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public abstract class BaseManyToManyPersister : IPersister
    {
        protected const char SEPARATOR = ',';

        protected BaseManyToManyPersister(SettingsTable mapping, ISettingsColumn key, ISettingsColumn value)
        {
            this.Mapping = mapping;
            this.KeyColumn = key;
            // As finds the MultiSelectSettingsColumn layer in the chain; the cast throws if value
            // is not a decorator.
            this.ValueColumn = ((SettingsColumnDecorator)value).As<MultiSelectSettingsColumn>();
        }

        protected SettingsTable Mapping { get; private set; }

        protected ISettingsColumn KeyColumn { get; private set; }

        protected MultiSelectSettingsColumn ValueColumn { get; private set; }

        public abstract bool Persist(SettingsRow row);

        protected string ExtractFrom(IEnumerable<string> values, ISettingsColumn column)
        {
            var columns = Mapping.Columns.ToList();
            // The column must be one of Mapping.Columns; otherwise IndexOf gives -1 and ElementAt
            // throws.
            return values.ElementAt(columns.IndexOf(column));
        }
    }

    public class ManyToManyDeletePersister : BaseManyToManyPersister
    {
        public ManyToManyDeletePersister(SettingsTable mapping, ISettingsColumn key, ISettingsColumn value) : base(mapping, key, value)
        {
        }

        public override bool Persist(SettingsRow row)
        {
            var oldValues = this.ExtractFrom(row.OriginalValues, this.ValueColumn).Split(SEPARATOR).ToList();

            string keyValue = this.ExtractFrom(row.OriginalValues, this.KeyColumn);
            // A blank original key reports success without running any DELETE.
            if (string.IsNullOrWhiteSpace(keyValue))
            {
                return true; // Could not delete it because Many to Many relation was initialized after insert of new user
            }

            // Empty items are skipped, e.g. "a,,b" deletes only a and b, and "" deletes nothing.
            foreach (var oldValue in oldValues.Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                // If SelectMappingColumnId is set, its text replaces the second placeholder
                // instead of "?".
                string deleteText =
                    String.Format("DELETE FROM {0} WHERE {1} = ? AND {2} = {3}",
                    this.ValueColumn.TableName,
                    this.ValueColumn.KeyColumnName,
                    this.ValueColumn.ColumnName,
                    string.IsNullOrEmpty(this.ValueColumn.SelectMappingColumnId) ? "?" : this.ValueColumn.SelectMappingColumnId);

                var parameters = new List<object>
                {
                    keyValue, // The only key value allowed for many to many relations
                    oldValue
                };

                if (!CSQLQuery.ExecuteNoneQuery(deleteText, parameters.ToArray()))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
