/*
 * Identifies where in the imported data a message applies, either a whole row or a single cell,
 * and formats that place as a bracketed, localized label for error logs.
 */
using Languages;
namespace Integration.Concepts.Import.Data
{
    public sealed class ImportDataContext : IImportDataContext
    {
        public ImportDataContext(DataRow row) : this(row, null)
        {
        }
        public ImportDataContext(DataRow row, ColumnDefinition column)
        {
            Row = row;
            Column = column;
        }
        /// <summary>
        /// With no column it shows the row label and number, for example "[&lt;row label&gt; 5]".
        /// With a column it joins Column.Column directly to the row number, so "B" and 5 give
        /// "[&lt;cell label&gt; B5]".
        /// </summary>
        public string Description
        {
            get
            {
                if (Column == null)
                    return string.Format("[{0} {1}]", Language.GetLang("LANG_ROW"), Row.RowNumber);
                return string.Format("[{0} {1}{2}]", Language.GetLang("LANG_CELL"), Column.Column, Row.RowNumber);
            }
        }
        public DataRow Row { get; }
        public ColumnDefinition Column { get; }
    }
}
