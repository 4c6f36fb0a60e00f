/*
 * Keeps a table's position column numbered 1, 2, 3 and so on, restarting for each group defined by
 * the position column's key columns. Normalize first reads the rows ordered by position and
 * compares each stored position with a running counter. Only when a row does not match does it
 * issue one UPDATE that renumbers rows with row_number() over the same partition. The table's
 * query conditions, plus an optional extra condition, limit both the check and the update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class PositionNormalizer
    {
        private readonly SettingsTable mapping;
        private readonly PositionSettingsColumn positionColumn;
        private readonly IEnumerable<ISettingsColumn> keyColumns;
        private readonly string extraWhereCondition;

        public PositionNormalizer(SettingsTable mapping, string extraWhereCondition = null)
        {
            this.mapping = mapping;

            // The table must have a position column wrapped in SettingsColumnDecorator; otherwise
            // First or the cast throws.
            this.positionColumn = ((SettingsColumnDecorator)mapping.Columns.First(x => x.IsA<PositionSettingsColumn>())).As<PositionSettingsColumn>();
            // These are the table's key columns, used to join the renumbering subselect back to
            // the table. They are separate from the position column's own KeyColumns, which define
            // the partition.
            this.keyColumns = mapping.Columns.Where(x => x.IsA<KeySettingsColumn>()).ToList();
            this.extraWhereCondition = extraWhereCondition;
        }

        private string WhereConditions
        {
            get
            {
                // Example: the conditions "deleted = false" with no extra condition become "WHERE
                // deleted = false". Text that already begins with WHERE is returned unchanged.
                var conditions = this.mapping.QueryConditions + " " + (this.extraWhereCondition ?? string.Empty);
                if (string.IsNullOrWhiteSpace(conditions))
                    return string.Empty;
                if (conditions.StartsWith("WHERE", StringComparison.Ordinal))
                    return conditions;

                return "WHERE " + conditions;
            }
        }

        public bool Normalize()
        {
            // The UPDATE runs only when the check finds a mismatch. A table that is already
            // numbered returns true without writing anything.
            return !this.IsNonNormalized() || DoNormalize();
        }

        private bool IsNonNormalized()
        {
            string keyColumns = HasKeyColumns() ? this.GetKeyColumns() + ", " : string.Empty;
            // Rows are sorted by position alone, so rows from different groups can alternate in
            // the result.
            CSQLQuery query = CSQLQuery.ExecuteQuery("SELECT " + keyColumns + positionColumn.ColumnName + ", row_number() OVER(" + this.GetPartition() + ") as number FROM " + this.mapping.TableName + " " + this.WhereConditions + " ORDER BY " + positionColumn.ColumnName, null, ExecuteMethod.ToTable, ErrorHandling.DisplayError);

            int counter = 1;
            string keyColumnValue = string.Empty;

            while (!query.EOF)
            {
                // The counter restarts at 1 whenever the joined key value differs from that of the
                // previous row.
                if (HasKeyColumns() && keyColumnValue != this.GetKeyColumnValue(query))
                {
                    counter = 1;
                }

                // Example with one group: positions 1, 2, 4 pass at counters 1 and 2 and fail at
                // counter 3, so the table counts as needing renumbering.
                if (query.FieldGetIntByName(this.positionColumn.ColumnName) != counter)
                {
                    return true;
                }

                counter++;
                if (HasKeyColumns())
                {
                    keyColumnValue = this.GetKeyColumnValue(query);
                }

                query.Skip(1);
            }

            return false;
        }

        private string GetPartition()
        {
            string partition = string.Empty;
            if (HasKeyColumns())
            {
                partition = "PARTITION BY " + this.GetKeyColumns();
            }

            return partition;
        }

        private string GetKeyColumnValue(CSQLQuery query)
        {
            string value = string.Empty;
            // Key values are joined with no separator, so a group is identified by the combined
            // string.
            foreach (string keyColumn in this.positionColumn.KeyColumns)
            {
                value += query.FieldGetStringByName(keyColumn);
            }

            return value;
        }

        private bool HasKeyColumns()
        {
            return this.positionColumn.KeyColumns.Any();
        }

        private string GetKeyColumns()
        {
            return string.Join(",", this.positionColumn.KeyColumns);
        }

        private bool DoNormalize()
        {
            // The subselect numbers each partition in its current position order. The outer WHERE
            // then matches each table row to its number through every key column, and the
            // conditions are repeated with the text WHERE removed. Example: positions 2, 5, 9 in
            // one group become 1, 2, 3. The table needs at least one key column here, because
            // Aggregate throws on an empty sequence.
            return CSQLQuery.ExecuteNoneQuery(
                            "UPDATE " + this.mapping.TableName + " SET " +
                            this.positionColumn.ColumnName + " = subselect.rownumber " +
                            "FROM (" +
                            "SELECT " + this.keyColumns.Select(x => x.ColumnName).Aggregate((s, x) => s + "," + x) + ", " +
                            "row_number() OVER(" + this.GetPartition() + " ORDER BY " + this.positionColumn.ColumnName + ") AS rownumber FROM " +
                            this.mapping.TableName + " " + this.WhereConditions +
                            ") as subselect WHERE " + this.keyColumns.Select(x => this.mapping.TableName + "." + x.ColumnName + " = subselect." + x.ColumnName).Aggregate((s, x) => s + " AND " + x) +
                            (string.IsNullOrWhiteSpace(this.WhereConditions) ? string.Empty : " AND  " + this.WhereConditions.Replace("WHERE", string.Empty)));        
        }
    }
}
