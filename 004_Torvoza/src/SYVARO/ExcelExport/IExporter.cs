/*
 * Writes an export data source through an Excel wrapper, with a flag for template files; the
 * second overload also takes weak events for the loaded chunk count and for chunk changes.
 */
using Infrastructure.Notification;
using Integration.Excel;
using SYVARO.ExcelExport.Domain.ExcelExport;

namespace SYVARO.ExcelExport
{
    public interface IExporter
    {
        void Export(IExcelWrapper2 writer, ExcelExportDataSource source, bool exportingToTemplateFile);
        void Export(IExcelWrapper2 wrapper, ExcelExportDataSource dataSource, bool exportingToTemplateFile, WeakEvent<int> chunkCountLoaded,
            WeakEvent currentChunkChanged);
    }
}
