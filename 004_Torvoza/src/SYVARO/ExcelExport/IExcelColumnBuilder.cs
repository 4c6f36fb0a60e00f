/*
 * Resolves a column's string identifier to the attribute descriptor for it.
 */
using Infrastructure.ORM.Attribute;

namespace SYVARO.ExcelExport
{
    public interface IExcelColumnBuilder
    {
        IAttributeDescriptor GetAttributeDescriptorForColumnId(string stringId);
    }
}
