/*
 * Pairs one cell's raw value with the ColumnDefinition it was read under; both are fixed at
 * construction.
 */
namespace Integration.Concepts.Import.Data
{
    public sealed class CellData
    {
        public CellData(object value, ColumnDefinition column)
        {
            Column = column;
            Value = value;
        }

        public object Value { get; }
        public ColumnDefinition Column { get; }
    }
}
