/*
 * Wraps a column name string, which DataRow.GetValue compares against to find a cell.
 */
namespace Integration.Concepts.Import.Data
{
    public sealed class ColumnDefinition
    {
        public ColumnDefinition(string column)
        {
            Column = column;
        }

        public string Column { get; }
    }
}
