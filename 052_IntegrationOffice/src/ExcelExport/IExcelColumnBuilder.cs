/*
 * Looks up the attribute descriptor behind a column's string id.
 */
using Infrastructure.ORM.Attribute;

namespace Integration.Office.ExcelExport
{
    public interface IExcelColumnBuilder
    {
        IAttributeDescriptor GetAttributeDescriptorForColumnId(string stringId);
    }
}
