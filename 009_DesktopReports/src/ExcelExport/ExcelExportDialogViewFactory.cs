using Desktop.Reports.ExcelExport.Views;
using Desktop.Reports.ExcelExport.ViewModels;
using Ninject;
using Ninject.Syntax;

namespace Desktop.Reports.ExcelExport
{
    public class ExcelExportDialogViewFactory : IExcelExportDialogViewFactory
    {
        private readonly IKernel kernel;

        public ExcelExportDialogViewFactory(IKernel kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>
        /// Returns a new view on every call, with a new editor view model as its DataContext (which
        /// OpenAdvancedEditorCommand reads back); no instance is shared.
        /// </summary>
        public ExcelExportDialogView Create()
        {
            return new ExcelExportDialogView { DataContext = kernel.Get<ExcelExportDialogViewModel>() };
        }
    }
}
