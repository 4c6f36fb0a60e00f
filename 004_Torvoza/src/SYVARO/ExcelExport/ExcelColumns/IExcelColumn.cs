/*
 * Contract for one spreadsheet column: its definition, format and display name, its attribute
 * definitions, and the values it yields from parametric items.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace SYVARO.ExcelExport.ExcelColumns
{
    public interface IExcelColumn
    {
        string Definition { get; }
        string Format { get; }
        string DisplayName { get; }

        IList<AttributeDefinition> AttributeDefinitions { get; }

        IList<object> Values(IEnumerable<DbParametricItem> dataSource);
    }
}
