/*
 * Loads a stored export by id through the container and runs it in a progress dialog view model.
 */
using Domain;
using Frontend.Infrastructure.DI;
using Infrastructure.ORM;
using Integration.Office;

namespace Desktop.Reports.ExcelExport
{
    using ExcelExport = Domain.ExcelExport;

    public static class ExcelExportForVulcan
    {
        public static void ExportToExcel(int id)
        {
            var itemBuilder = Container.Instance.Get<IDbItemBuilderFactory>().Get<ExcelExport>();
            ExcelExport export = itemBuilder.GetItem(id);

            // An unknown id produces nothing and returns silently.
            if (export == null) return;

            ExcelExportService exportService = Container.Instance.Get<ExcelExportService>();

            ExcelExportProgressDialogViewModel vm = new ExcelExportProgressDialogViewModel(
                new ExcelExportProgressDialogView(null), exportService);

            vm.Run(export);
        }
    }
}
