/*
 * Produces an ExcelExportDialogView through its single Create method.
 */
using Desktop.Reports.ExcelExport.Views;

namespace Desktop.Reports.ExcelExport
{
    public interface IExcelExportDialogViewFactory
    {
        ExcelExportDialogView Create();
    }
}
