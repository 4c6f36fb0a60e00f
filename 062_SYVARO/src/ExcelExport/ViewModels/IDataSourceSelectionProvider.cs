/*
 * Read-only view of the current selection: export, page, data source, and a page kept for
 * clipboard use. The add and remove commands read Export and DataSource from it.
 */
using Domain;
using SYVARO.ExcelExport.Domain.ExcelExport;
using ExcelExportDataSource = SYVARO.ExcelExport.Domain.ExcelExport.ExcelExportDataSource;
using ExcelExportPage = SYVARO.ExcelExport.Domain.ExcelExport.ExcelExportPage;

namespace SYVARO.ExcelExport.ViewModels
{
    public interface IDataSourceSelectionProvider
    {
        global::SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport Export { get; }

        ExcelExportPage Page { get; }

        ExcelExportPage PageInClipboard { get; }

        ExcelExportDataSource DataSource { get; }
    }
}
