/*
 * Contract for a detail view that holds one Excel column and raises Changed.
 */
using System;

namespace SYVARO.ExcelExport.ViewModels
{
    public interface IDataSourceSelectDetailViewModel
    {
        ExcelColumns.IExcelColumn Column { get; set; }

        event Action Changed;
    }
}
