/*
 * Holds a single ExcelExportPage plus a settable WeakEvent for change notification.
 */
using Domain;
using Infrastructure.Notification;

namespace Desktop.Reports.ExcelExport.Commands
{
    public interface IExcelPageClipboard
    {
        WeakEvent Changed { get; set; }
        ExcelExportPage Page { get; set; }
    }
}
