/*
 * Exposes the current export, page, clipboard page and data source selections, each possibly null.
 */
using Domain;

namespace Desktop.Common.ExcelExport.ViewModels 
{
	public interface IDataSourceSelectionProvider
	{
		Domain.ExcelExport Export { get; }
		ExcelExportPage Page { get; }
		ExcelExportPage PageInClipboard { get; }
		ExcelExportDataSource DataSource { get; }
	}
}
