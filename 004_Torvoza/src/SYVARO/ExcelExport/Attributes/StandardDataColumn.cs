/*
 * Pairs a standard export column with an item's value; AttributeSheetWriter labels the row with
 * the column's ToString.
 */
using SYVARO.ExcelExport.ExcelColumns;

namespace SYVARO.ExcelExport.Attributes
{
    public class StandardDataColumn
    {
        public StandardDataColumn(IExcelColumn column, object value)
        {
            Column = column;
            Value = value;
        }

        public IExcelColumn Column { get; private set; }
        public object Value {get; private set;}
    }
}
