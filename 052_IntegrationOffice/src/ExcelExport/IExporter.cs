/*
 * Writes items through a spreadsheet writer, either from a title, a column list and a database
 * filter, or from a prepared data source; one overload also reports the chunk count and the
 * current chunk through weak events.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Integration.Office.ExcelExport.ExcelColumns;

namespace Integration.Office.ExcelExport
{
    public interface IExporter
    {
        void Export(ISpreadSheetWriter wrapper, string title, IEnumerable<IExcelColumn> excelColumns, DbFilter filter);
        void Export(ISpreadSheetWriter wrapper, ExcelExportDataSource source, bool exportingToTemplateFile);
        void Export(ISpreadSheetWriter wrapper, ExcelExportDataSource dataSource, bool exportingToTemplateFile, WeakEvent<int> chunkCountLoaded, WeakEvent currentChunkChanged);
    }
}
