/*
 * Delegate that returns the current Excel report content view model each time it is called.
 */
namespace Desktop.Reports
{
    public delegate ExcelReportContentViewModel GetCurrentExcelContentViewModel();
}
