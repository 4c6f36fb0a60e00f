/*
 * Turns stored column definition strings back into export columns, either one at a time using a
 * builder or as a whole array.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Office.ExcelExport.ExcelColumns
{
    public interface ISerializedColumns
    {
        IList<IExcelColumn> FromString(string[] columns);
        IExcelColumn GetColumn(string definition, IExcelColumnBuilder columnBuilder);
    }
}
