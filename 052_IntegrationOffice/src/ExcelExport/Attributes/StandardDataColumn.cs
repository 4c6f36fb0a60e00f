/*
 * Pairs an export column with the single value it holds, both set once at construction.
 */
using Integration.Office.ExcelExport.ExcelColumns;

namespace Integration.Office.ExcelExport.Attributes
{
    public class StandardDataColumn
    {
        public StandardDataColumn(IExcelColumn column, object value)
        {
            Column = column;
            Value = value;
        }

        public IExcelColumn Column {get; private set; }
        public object Value { get; private set; }
    }
}
