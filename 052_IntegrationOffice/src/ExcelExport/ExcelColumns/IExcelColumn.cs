/*
 * Describes one export column: its definition string, format, display and group names, its backing
 * attribute definitions, and how it takes values from items.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Office.ExcelExport.ExcelColumns
{
    public interface IExcelColumn
    {
        string Definition { get; }
        string Format { get; }
        string DisplayName { get; }
        string GroupName { get; }

        IList<AttributeDefinition> AttributeDefinitions { get; } 

        IList<object> Values(IEnumerable<DbParametricItem> dataSource);
    }
}
