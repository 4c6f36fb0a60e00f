/*
 * Holds import rows in a list that this class owns. It can be built empty and filled with AddRow,
 * or made from a sequence that is copied at construction. GetRowAsArray turns one row into an
 * array of its cell values by zero-based index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Integration.Concepts.Import.Data
{
    public sealed class DataTable
    {
        private readonly List<DataRow> rows;
        public DataTable()
        {
            rows = new List<DataRow>();
        }
        public DataTable(IEnumerable<DataRow> rows)
        {
            // ToList takes a snapshot, so later changes to the source sequence do not affect this
            // table.
            this.rows = rows.ToList();
        }
        public IEnumerable<DataRow> Rows { get { return rows; } }
        public void AddRow(DataRow row)
        {
            rows.Add(row);
        }
        /// <param name="rowNumber">Zero-based index</param>
        public object[] GetRowAsArray(int rowNumber)
        {
            // Valid indexes run from 0 to Count-1; with three rows, index 3 or -1 throws.
            if (rowNumber < 0 || rowNumber >= rows.Count)
                throw new ArgumentOutOfRangeException(string.Format("RowNumber is out of range for list with count {0}: {1} ", rows.Count, rowNumber));
            // Values keep the order of the row's Data entries.
            return rows[rowNumber].Data.Select(x => x.Value).ToArray();
        }
    }
}
