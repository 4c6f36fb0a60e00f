/*
 * Loads an ExcelExport record by id and, if one is found, runs it through the service inside a
 * progress dialog that has no owner window; an unknown id does nothing.
 */
using Infrastructure.DI;
using Torvoza.Galtenix.ORM;

namespace SYVARO.ExcelExport
{
  public class ExcelExportForVulcan
  {
    public static void ExportToExcel(int id)
    {
      var item = DbItemMapperBuilder.Create<Domain.ExcelExport.ExcelExport>().GetItem(id);

      if (item == null)
      {
        return;
      }

      var exportService = Container.Instance.Get<ExcelExportService>();

      var viewModel = new ExcelExportProgressDialogViewModel(new ExcelExportProgressDialogView(null), exportService);

      viewModel.Run(item);
    }
  }
}
