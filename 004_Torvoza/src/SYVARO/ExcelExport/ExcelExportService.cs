/*
 * Runs one configured Excel export on the calling thread. It loads the export's pages, highest
 * Position first, and each page's data sources. It validates every non-null source and reports
 * failures without starting Excel. Otherwise it opens any template, starts Excel, and passes each
 * source to the exporter for its TargetType, raising the progress events the dialog listens to.
 * Cancel sets a flag that Run checks before each source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Domain;

using Frontend.Controls.WPF;

using Infrastructure.DI;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;

using Integration.Excel;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;

using SYVARO.ExcelExport.Domain.ExcelExport;

namespace SYVARO.ExcelExport
{
  public class ExcelExportService
  {
    private readonly Lazy<IErrorPresenter> errorpresenter;
    private readonly DbItemMapperBuilder<ExcelExportPage> pageBuilder;
    private readonly DbItemMapperBuilder<ExcelExportDataSource> dataSourceBuilder;

    /// <summary>
    /// Set by Cancel and read by Run between data sources; nothing here resets it, so a cancelled
    /// instance stays cancelled.
    /// </summary>
    private bool isCancelled;

    public ExcelExportService(Lazy<IErrorPresenter> errorpresenter, DbItemMapperBuilder<ExcelExportPage> pageBuilder, DbItemMapperBuilder<ExcelExportDataSource> dataSourceBuilder)
    {
      this.errorpresenter = errorpresenter;
      this.pageBuilder = pageBuilder;
      this.dataSourceBuilder = dataSourceBuilder;
    }

    public WeakEvent<int> PageCountLoaded = new WeakEvent<int>();

    public WeakEvent<int> ChunkCountLoaded = new WeakEvent<int>();

    public WeakEvent<ExcelExportPage> CurrentPageChanged = new WeakEvent<ExcelExportPage>();

    public WeakEvent CurrentChunkChanged = new WeakEvent();

    public WeakEvent<ExcelExportDataSource> CurrentDataSourceChanged = new WeakEvent<ExcelExportDataSource>();

    public void Run(Domain.ExcelExport.ExcelExport export)
    {
      // The wrapper is disposed whenever Run leaves this block, including the early return after
      // failed validation and after either handled exception.
      using (IExcelWrapper2 excel = new ExcelWrapperBase { AllowUserControl = true })
      {
        var templateWasUsed = false;

        try
        {
          var pages = pageBuilder.Filter(f => f.Where(p => p.ExcelExportId).IsEqualTo(export.Id)).Get().OrderByDescending(x => x.Position).ToList();

          // Maps each page id to its data sources, one query per page; ToDictionary throws if two
          // pages share an id.
          var exportsForPage = pages.Select(page => new { pageId = page.Id, dataSources = dataSourceBuilder.Filter(f => f.Where(x => x.PageId).IsEqualTo(page.Id)).Get() }).ToDictionary(key => key.pageId, value => value.dataSources);

          var allExports = exportsForPage.SelectMany(x => x.Value).AsList();

          // Null entries are dropped before validation. The per-page loop below skips them.
          allExports = allExports.IgnoreNulls().AsList();

          List<BadExports> badExports;

          // Validation runs before any template is set or Excel is started, so one bad source
          // stops the whole export.
          if (!ValidateExports(allExports, out badExports))
          {
            // Each bad source becomes one "Name: Reason" line in the error details.
            var details = string.Join(Environment.NewLine, badExports.Select(x => x.Name + ": " + x.Reason));

            errorpresenter.Value.PresentError(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), details, null);

            return;
          }

          var templateFile = export.GetTemplateFile();

          // A returned template path is handed to the wrapper to open, and the flag is later
          // passed to every exporter.
          if (templateFile != string.Empty)
          {
            excel.SetFilePathToOpen(templateFile, false);

            templateWasUsed = true;
          }

          PageCountLoaded.Fire(pages.Count);

          excel.StartExcel();

          foreach (var page in pages)
          {
            CurrentPageChanged.Fire(page);

            foreach (var dataSource in exportsForPage[page.Id].IgnoreNulls())
            {
              dataSource.Page = page;

              CurrentDataSourceChanged.Fire(dataSource);

              // The check comes after the data-source event, so the dialog shows a source's name
              // even when that source is skipped. The break ends only this page's sources; later
              // pages still raise their page event before reaching the same check.
              if (isCancelled)
              {
                break;
              }

              ExcelExportFactory.Create(dataSource.TargetType).Export(excel, dataSource, templateWasUsed, ChunkCountLoaded, CurrentChunkChanged);
            }
          }

          // Excel is shown only when no cancel was requested.
          if (!isCancelled)
          {
            excel.ShowExcel();
          }
        }
        catch (ExcelWrapperException ex)
        {
          var message = ex.Message;
          string detailedInformation = null;
          // The inner exception's message, when present, becomes the detail text.
          if (ex.InnerException != null)
          {
            detailedInformation = ex.InnerException.Message;
          }

          errorpresenter.Value.PresentError(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), message, detailedInformation);
        }
        catch (TooManyJoinsException)
        {
          Container.Instance.Get<IErrorPresenter>().PresentError(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TO_MANY_COLUMNS", 300), string.Empty);
        }
      }
    }

    public void Cancel()
    {
      isCancelled = true;
    }

    private bool ValidateExports(IEnumerable<ExcelExportDataSource> dataSources, out List<BadExports> badExports)
    {
      badExports = new List<BadExports>();

      foreach (var item in dataSources)
      {
        // Each source is reported at most once, for the first check that fails: missing target
        // type, no columns, then 1600 columns or more.
        if (item.TargetType == null)
        {
          badExports.Add(new BadExports { Name = item.Name, Reason = Torvoza.Galtenix.Language.Language.GetLang("LANG_EXCEL_EXPORT_CONFIG_ERROR") });
        }
        else if (item.Columns == null || item.Columns.Empty())
        {
          badExports.Add(new BadExports { Name = item.Name, Reason = Torvoza.Galtenix.Language.Language.GetLang("LANG_EXCEL_EXPORT_CONFIG_ERROR") });
        }
        else if (item.Columns.Length >= 1600)
        {
          badExports.Add(new BadExports { Name = item.Name, Reason = Torvoza.Galtenix.Language.Language.GetLang("LANG_TO_MANY_COLUMNS", 1600) });
        }
      }

      return !badExports.Any();
    }

    private sealed class BadExports
    {
      public string Reason { get; set; }

      public string Name { get; set; }
    }
  }
}
