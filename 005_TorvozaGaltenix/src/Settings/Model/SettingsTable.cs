/*
 * Maps one database table to settings columns and loads its rows. Read builds a single SELECT from
 * the plain columns plus one aliased subquery per multi-select column, then applies the stored
 * WHERE and ORDER BY. It turns each record into a SettingsRow of strings in Columns order:
 * multi-select cells by alias, combo cells as the label for the stored key, and arrays joined with
 * commas. Ordering falls back to position columns, then key columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model
{
    public class SettingsTable
    {
        /// <summary>
        /// Either empty or starting with WHERE; see PrepareQueryConditions.
        /// </summary>
        private readonly string queryConditions;
        private readonly string orderConditions;

        public SettingsTable(ISqlExecuter executer, string tableName, IEnumerable<ISettingsColumn> columns, string queryConditions = null, string orderConditions = null)
        {
            this.Executer = executer;
            this.TableName = tableName;
            this.Columns = columns;
            this.queryConditions = PrepareQueryConditions(queryConditions);
            this.orderConditions = orderConditions;
        }

        public IEnumerable<ISettingsColumn> Columns { get; private set; }

        public string TableName { get; private set; }

        public ISqlExecuter Executer { get; private set; }

        public string QueryConditions { get { return queryConditions; } }

        public IEnumerable<SettingsRow> Read()
        {
            var result = new List<SettingsRow>();

            // Aliases are numbered among multi-select columns only, so the first one is multiCol_0
            // wherever it sits in Columns.
            var multiSelectColumns =
                this.Columns.Where(x => x.IsA<MultiSelectSettingsColumn>())
                            .Select((col, index) => new Tuple<string, string, ISettingsColumn>(
                                string.Format("multiCol_{0}", index),
                                GetSelectPartForMultiSelectColumn(col, this.TableName, string.Format("multiCol_{0}", index)),
                                col))
                            .ToList();

            // Union drops duplicate names, and Aggregate throws if there are no columns at all.
            var regularColumns =
                this.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>())
                        .Select(x => x.ColumnName)
                        .Union(multiSelectColumns.Select(col => col.Item2))
                        .Aggregate((x1, x2) => x1 + ", " + x2);

            // Example: "SELECT a, b, (sub) AS multiCol_0 FROM t WHERE x ORDER BY a".
            using (CSQLQuery query = CSQLQuery.ExecuteQuery(string.Format("SELECT {0} FROM {1} {2} ORDER BY {3}", regularColumns, TableName, this.queryConditions, this.OrderConditions())))
            {
                while (!query.EOF)
                {
                    var resultValues = new List<string>();
                    foreach (var column in this.Columns)
                    {
                        if (column.IsA<MultiSelectSettingsColumn>())
                        {
                            // The tuple is found by comparing the column object by reference.
                            string selectAlias = multiSelectColumns.First(c => c.Item3 == column).Item1;
                            var multiSelectResult = query.FieldGetStringByName(selectAlias);
                            resultValues.Add(multiSelectResult);
                        }
                        else if (column.IsA<ComboSettingsColumn>())
                        {
                            // The stored key is compared as text with each choice's Data; no match
                            // gives an empty cell.
                            var key = query.FieldGetObjectByName(column.ColumnName).ToString();
                            var value = ((ComboSettingsColumn)column).Values.FirstOrDefault(v => v.Data == key);
                            resultValues.Add(value != null ? value.Label : string.Empty);
                        }
                        else
                        {
                            var rest = query.FieldGetObjectByName(column.ColumnName);
                            // Array values become comma-joined text, e.g. {1, 2, 3} -> "1,2,3".
                            resultValues.Add(rest.GetType().IsArray ?
                                string.Join(",", ((Array)rest).Cast<object>()) :
                                rest.ToString());
                        }
                    }

                    // Rows read here start in the Default state.
                    result.Add(new SettingsRow(resultValues));
                    query.Skip(1);
                }
            }

            return result;
        }

        private string PrepareQueryConditions(string queryConditions)
        {
            // " active = 1 " becomes "WHERE active = 1", text already starting with WHERE in any
            // case is kept, and null gives "".
            queryConditions = queryConditions ?? String.Empty;
            queryConditions = queryConditions.Trim();
            if (!String.IsNullOrEmpty(queryConditions) && !queryConditions.StartsWith("WHERE", StringComparison.OrdinalIgnoreCase))
            {
                queryConditions = "WHERE " + queryConditions;
            }
            return queryConditions;
        }

        private string OrderConditions()
        {
            if (!string.IsNullOrWhiteSpace(this.orderConditions))
            {
                return this.orderConditions;
            }

            // Several position columns are joined by commas in Columns order.
            if (this.Columns.Any(x => x.IsA<PositionSettingsColumn>()))
            {
                return this.Columns.Where(x => x.IsA<PositionSettingsColumn>()).Select(x => x.ColumnName).Aggregate((s, x) => s + "," + x);
            }

            // Falls back to the non-multi-select key columns; Aggregate throws if there are none.
            return this.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>() && x.IsA<KeySettingsColumn>()).Select(x => x.ColumnName).Aggregate((x1, x2) => x1 + "," + x2);
        }

        private string GetSelectPartForMultiSelectColumn(ISettingsColumn valueColumn, string relationAlias, string selectAs)
        {
            var columnDecorator = (MultiSelectSettingsColumn)((SettingsColumnDecorator)valueColumn).As<MultiSelectSettingsColumn>();

            // The function receives the main table's name, e.g. giving "(SELECT ...) AS
            // multiCol_0".
            return "(" + columnDecorator.GetSelectMappingValuesColumnAsFunc.Invoke(relationAlias) + ") AS " + selectAs;
        }
    }
}
