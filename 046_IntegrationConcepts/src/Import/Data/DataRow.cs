/*
 * Holds one imported row: its row number and its cells, plus a lookup of a cell's value by column
 * name. Only the row number can change afterward, shifted by AddRowNumberDelta.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using System.Linq;

namespace Integration.Concepts.Import.Data
{
    public sealed class DataRow
    {
        public DataRow(int rowNumber, IEnumerable<CellData> data)
        {
            RowNumber = rowNumber;
            Data = data;
        }

        public int RowNumber { get; private set; }
        public IEnumerable<CellData> Data { get; }

        /// <summary>
        /// Takes the first cell whose column name matches by CultureEquals and returns null when
        /// none does. String values come back trimmed, so "  A1 " gives "A1".
        /// </summary>
        public object GetValue(ColumnDefinition definition)
        {
            var foundDataForColumn = Data.FirstOrDefault(d => d.Column.Column.CultureEquals(definition.Column, true));
            if (foundDataForColumn == null) return null;
            
            if (foundDataForColumn.Value is string stringValue)
                return stringValue.Trim();
            
            return foundDataForColumn.Value;
        }

        public void AddRowNumberDelta(int delta)
        {
            RowNumber += delta;
        }
    }
}
