/*
 * Loads an Excel export record by id and runs it behind a progress dialog. A missing record ends
 * the call with no dialog and no error.
 */
using Domain;
using Frontend.Infrastructure.DI;
using Integration.Office;
using Infrastructure.ORM;

namespace Desktop.Common.ExcelExport
{
	public static class ExcelExportForVulcan
	{
		public static void ExportToExcel(int id)
		{
			var mapper = Container.Instance.Get<IDbItemMapperBuilderFactory>().Get<Domain.ExcelExport>();
			var export = mapper.GetItem(id);

			if (export == null)
				return;

			var service = Container.Instance.Get<ExcelExportService>();
			// The view gets a null owner window.
			var dialog = new ExcelExportProgressDialogViewModel(new ExcelExportProgressDialogView(null), service);
			dialog.Run(export);
		}
	}
}
