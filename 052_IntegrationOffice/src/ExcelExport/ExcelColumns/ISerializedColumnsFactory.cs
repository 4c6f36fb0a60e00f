/*
 * Supplies the column deserializer that matches a given item type.
 */
using System;

namespace Integration.Office.ExcelExport.ExcelColumns
{
    public interface ISerializedColumnsFactory
    {
        ISerializedColumns Create(Type fromType);
    }
}
