/*
 * Runs an Excel export. The backend wrapper is chosen from the export's format, or from the
 * current preference when the format is empty. Every data source is validated before Excel starts.
 * An optional template is then opened, and each page's data sources are written in page position
 * order by exporters created per target type, with progress events fired along the way. Cancel
 * sets a flag that the export loop checks before each data source. Wrapper, join and attribute
 * errors are shown through the error presenter instead of being thrown, and the wrapper is
 * disposed on every exit path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure;
using Frontend.Controls.WPF;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Office.ExcelExport;
using Domain;
using Languages;

namespace Integration.Office
{
    public class ExcelExportService
    {
        private readonly System.Lazy<IErrorPresenter> errorPresenter;
        private readonly IExcelExportFileService excelFileService;
        private readonly ICurrentSpreadSheetWrapper excelWrapper;
        /// <summary>
        /// Written by Cancel and read by Run before each data source and before Excel is shown.
        /// </summary>
        private bool isCancelled;

        public ExcelExportService(System.Lazy<IErrorPresenter> errorPresenter, IExcelExportFileService excelFileService, ICurrentSpreadSheetWrapper excelWrapper)
        {
            this.errorPresenter = errorPresenter;
            this.excelFileService = excelFileService;
            this.excelWrapper = excelWrapper;
        }

        public WeakEvent<int> PageCountLoaded { get; set; } = new WeakEvent<int>();

        public WeakEvent<int> ChunkCountLoaded { get; set; } = new WeakEvent<int>();

        public WeakEvent<ExcelExportPage> CurrentPageChanged { get; set; } = new WeakEvent<ExcelExportPage>();

        public WeakEvent CurrentChunkChanged { get; set; } = new WeakEvent();

        public WeakEvent<ExcelExportDataSource> CurrentDataSourceChanged { get; set; } = new WeakEvent<ExcelExportDataSource>();

        public void Run(Domain.ExcelExport export)
        {
            using (var wrapper = GetWrapper(export))
            {
                var hasTemplate = false;
                try
                {
                    // Sorting by Position here fixes both the export order and the page count
                    // reported to listeners.
                    var pages = export.Pages.OrderBy(x => x.Position).ToList();
                    // ToDictionary requires unique page Ids and throws an ArgumentException on a
                    // duplicate, which none of the catch clauses below handle.
                    var exports = pages.Select(page => new { pageId = page.Id, dataSources = page.DataSources })
                                        .ToDictionary(key => key.pageId, value => value.dataSources);

                    List<ExcelExportDataSource> all = exports.SelectMany(x => x.Value).AsList();
                    // Null data sources are dropped before validation, so ValidateExports never
                    // reads a null entry.
                    all = all.IgnoreNulls().AsList();

                    List<BadExports> badExports;
                    if(!this.ValidateExports(all, out badExports))
                    {
                        // Each rejected source becomes one line; sources "A" and "B" give "A:
                        // reason" and "B: reason" separated by a newline.
                        var error = string.Join(Environment.NewLine, badExports.Select(x => x.Name + ": " + x.Reason));
                        this.errorPresenter.Value.PresentError(Language.GetLang("LANG_ERROR"), error, null);
                        // Returning here skips StartExcel, but the using block still disposes the
                        // wrapper.
                        return;
                    }

                    var filePath = excelFileService.GetTemplateFile(export);
                    // An empty path means the export has no template; hasTemplate is passed to
                    // every exporter so it can write into the opened file.
                    if (filePath != string.Empty)
                    {
                        wrapper.SetFilePathToOpen(filePath, false);
                        hasTemplate = true;
                    }

                    PageCountLoaded.Fire(pages.Count);

                    wrapper.StartExcel();
                    foreach (var page in pages)
                    {
                        CurrentPageChanged.Fire(page);
                        var dataSources = exports[page.Id];
                        // The page's StartingRow is saved here and restored after its data
                        // sources, so any change made during their export is undone.
                        var startingRow = page.StartingRow;

                        foreach (var datasource in dataSources.IgnoreNulls())
                        {
                            CurrentDataSourceChanged.Fire(datasource);
                            // The check comes after the event, so listeners are notified even for
                            // a source that is skipped. The break leaves only this page's loop;
                            // later pages still raise CurrentPageChanged but export nothing.
                            if (isCancelled)
                            {
                                break;
                            }
                            ExcelExportFactory.Create(datasource.TargetType).Export(wrapper.Writer, datasource, hasTemplate, ChunkCountLoaded, CurrentChunkChanged);
                        }
                        page.StartingRow = startingRow;
                    }

                    if (!isCancelled)
                    {
                        // Excel is shown only for an export that finished without cancellation.
                        wrapper.ShowExcel();
                    }
                }
                catch (ExcelWrapperException ex)
                {
                    var error = ex.Message;
                    string errorDetail = null;
                    // The inner exception, such as the COMException inside ExcelBusyException,
                    // supplies the optional detail text.
                    if (ex.InnerException != null)
                    {
                        errorDetail = ex.InnerException.Message;
                    }
                    errorPresenter.Value.PresentError(Language.GetLang("LANG_ERROR"), error, errorDetail);
                }
                catch (TooManyJoinsException)
                {
                    errorPresenter.Value.PresentError(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_TOO_MANY_JOINS"), string.Empty);
                }
                catch (TooManyAttributesException ex)
                {
                    errorPresenter.Value.PresentError(Language.GetLang("LANG_ERROR"), ex.Message, string.Empty);
                }
            }
        }

        public void Cancel()
        {
            isCancelled = true; 
        }

        private ISpreadSheet GetWrapper(Domain.ExcelExport export)
        {
            // A null or empty format falls back to the preferred target; any other string is
            // parsed, and an unknown name becomes XLSX.
            if (string.IsNullOrEmpty(export.Format))
            {
                return excelWrapper.GetCurrent();
            }

            return excelWrapper.Get(export.Format);
        }

        private sealed class BadExports
        {
            public string Reason { get; set; }

            public string Name { get; set; }
        }


        /// <summary>
        /// Each source gets at most one entry, from the first failing rule: no target type, no
        /// columns, or more than 1600 columns. For example, 1600 columns pass and 1601 are
        /// rejected.
        /// </summary>
        private bool ValidateExports(IEnumerable<ExcelExportDataSource> dataSources, out List<BadExports> badExports)
        {
            badExports = new List<BadExports>();
            foreach (var dataSource in dataSources)
            {
                if (dataSource.TargetType == null)
                {
                    badExports.Add(new BadExports { Name = dataSource.Name, Reason = Language.GetLang("LANG_EXCEL_EXPORT_CONFIG_ERROR") });
                }
                else if (dataSource.Columns == null || dataSource.Columns.Empty())
                {
                    badExports.Add(new BadExports { Name = dataSource.Name, Reason = Language.GetLang("LANG_EXCEL_EXPORT_CONFIG_ERROR") });
                }
                else if (dataSource.Columns.Length > 1600)
                {
                    badExports.Add(new BadExports { Name = dataSource.Name, Reason = Language.GetLang("LANG_TO_MANY_COLUMNS", 1600) });
                }
            }
            return !badExports.Any();
        }
    }
}
