using Desktop.Reports.ExcelExport.Views;
using Ninject;
using Ninject.Syntax;

namespace Desktop.Reports.ExcelExport
{
    public class ExcelExportDialogViewFactory : IExcelExportDialogViewFactory
    {
        /// <summary>
        /// Returns a new view on every call; no instance is shared.
        /// </summary>
        public ExcelExportDialogView Create()
        {
            return new ExcelExportDialogView();
        }
    }
}
