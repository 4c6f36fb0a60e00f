/*
 * Exposes a settable IExcelColumn and a parameterless Changed event.
 */
using System;
using Integration.Office.ExcelExport.ExcelColumns;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public interface IDataSourceSelectDetailViewModel
    {
        event Action Changed;

        IExcelColumn Column { get; set; }
    }
}
