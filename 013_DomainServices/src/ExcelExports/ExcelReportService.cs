/*
 * Loads, copies and creates Excel export definitions, each made of an export, its pages and the
 * pages' data sources. Reads go through builderFactory query builders and writes through
 * persisterFactory persisters. GetExports and ReloadExport fetch each level in separate queries,
 * then group children under parents by id, order them by Position and set back-links and
 * IsEditable. CopyExport saves a new export and reads it back, then copies pages, and each page
 * copy copies its data sources. NewExport, NewPage and NewDataSource build unsaved objects in
 * memory.
 */
using Domain.Services;
using Domain.Services.ExcelExports;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Extensions;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Infrastructure.ORM.Filter;

namespace Domain.Services.ExcelExports
{
    public class ExcelReportService : IExcelReportService
    {
        private readonly ExportPermissionService exportPermissionService;
        private readonly ExcelExportFileService exportFileService;
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ExcelReportService(
            ExportPermissionService exportPermissionService,
            ExcelExportFileService exportFileService,
            IDbItemBuilderFactory builderFactory,
            IDbItemPersisterFactory persisterFactory)
        {
            this.exportPermissionService = exportPermissionService;
            this.exportFileService = exportFileService;
            this.builderFactory = builderFactory;
            this.persisterFactory = persisterFactory;
        }

        public IEnumerable<ExcelExport> GetExports(IUserIdentity user, IUserPermission permission)
        {
            IEnumerable<ExcelExport> exports;
            // Admins get every export; other users get only those whose CreatedBy matches their
            // user name, plus those marked Shared.
            if (permission.IsAdmin)
            {
                exports = 
                    builderFactory.Get<ExcelExport>()
                    .Including(x => x.CreatedBy)
                    .SortBy(x => x.Name)
                    .Get()
                    .ToList();
            }
            else
            {
                exports = builderFactory.Get<ExcelExport>()
                     .Filter(f => f
                        .Where(x => x.CreatedBy)
                        .IsEqualTo(user.UserName)
                        .Or(x => x.Shared).IsTrue())
                     .Including(x => x.CreatedBy)
                     .SortBy(x => x.Name)
                    .Get()
                    .ToList();
            }
            // Pages are queried only for the exports loaded above, while every data source is
            // loaded; the loop below keeps those whose PageId matches each page.
            var pages = builderFactory.Get<ExcelExportPage>()
                           .Filter(f => f.Where(p => p.ExcelExportId).In(exports.Select(e => e.Id)))
                           .Get()
                           .AsList();
            var dataSources = builderFactory.Get<ExcelExportDataSource>().Get().AsList();

            foreach (var export in exports)
            {
                export.Pages = 
                    pages
                        .Where(p => p.ExcelExportId == export.Id)
                        .OrderBy(p => p.Position)
                        .AsListOrEmpty();
                // Editability is decided once per export and copied down to its pages and data
                // sources, so all three levels always agree.
                export.IsEditable = exportPermissionService.CanEditExport(export, user, permission);

                foreach (var page in export.Pages)
                {
                    page.DataSources =
                        dataSources
                            .Where(d => d.PageId == page.Id)
                            .OrderBy(d => d.Position)
                            .AsListOrEmpty();
                    page.IsEditable = export.IsEditable;
                    page.Export = export;
                    foreach (var dataSource in page.DataSources)
                    {
                        dataSource.Page = page;
                        dataSource.IsEditable = export.IsEditable;
                    }
                }
            }

            // The run-type check comes after wiring, so the permission service sees the export
            // with its pages and data sources attached.
            exports = exports.Where(x => exportPermissionService.CanUserRunTypesInExport(x, permission)).ToList();
            return exports;
        }

        /// <summary>
        /// The copy takes name, description, format, template and pages; the name gets a numeric
        /// suffix from GenerateExportName.
        /// </summary>
        public ExcelExport CopyExport(ExcelExport original)
        {
            var exportPersister = persisterFactory.Get<ExcelExport>();
            var newExport = new ExcelExport
            {
                IsNew = true,
                Name = GenerateExportName(original.Name),
                Description = original.Description,
                Pages = new List<ExcelExportPage>(),
                IsEditable = true,
                Format = original.Format
            };

            exportPersister.Save(newExport);
            // Reads the saved export back by its Id, giving it an empty Pages list that CopyPage
            // appends to.
            newExport = GetExport(newExport.Id);

            if (original.HasTemplate)
            {
                // Runs after the save so the new export already has an Id when its template is
                // copied.
                exportFileService.CopyTemplate(original, newExport);
            }

            foreach (var p in original.Pages)
            {
                CopyPage(p, newExport);
            }

            return newExport;
        }

        /// <summary>
        /// Position is the target's page count plus one, so copying two pages into an empty export
        /// gives Positions 1 and 2 in source order.
        /// </summary>
        public ExcelExportPage CopyPage(ExcelExportPage original, ExcelExport toExport)
        {
            var pagePersister = persisterFactory.Get<ExcelExportPage>();
            var page = new ExcelExportPage
            {
                SheetName = original.SheetName,
                ExcelExportId = toExport.Id,
                StartingColumn = original.StartingColumn,
                StartingRow = original.StartingRow,
                Position = toExport.Pages.Count + 1,
                DataSources = new List<ExcelExportDataSource>(),
                IsEditable = true,
                Export = toExport
            };
            // Saved before its data sources are copied, because each copy takes PageId from this
            // page.
            pagePersister.Save(page);

            toExport.Pages.Add(page);

            // Pairs each original data source with its copy, so references can be remapped once
            // all copies exist.
            var copies = new List<KeyValuePair<ExcelExportDataSource, ExcelExportDataSource>>();
            foreach (var dataSource in original.DataSources.ToList())
            {
                copies.Add(new KeyValuePair<ExcelExportDataSource, ExcelExportDataSource>(dataSource, CopyDataSource(dataSource, page)));
            }

            // A copied data source that refers to another data source of the same page refers to
            // that one's copy.
            foreach (var copy in copies)
            {
                // Example: original A (Id 5) refers to B (Id 7), and B's copy got Id 12; A's copy
                // still holds 7, finds the pair keyed by 7 and is saved again with 12. A reference
                // to a data source on another page finds no pair, the default pair has a null
                // Value, and the old id stays.
                var referenced = copies.FirstOrDefault(c => c.Key.Id == copy.Value.ReferenceDataSourceId);
                if (referenced.Value != null)
                {
                    copy.Value.ReferenceDataSourceId = referenced.Value.Id;
                    persisterFactory.Get<ExcelExportDataSource>().Save(copy.Value);
                }
            }

            return page;
        }

        /// <summary>
        /// Copies the definition fields into a new data source attached to toPage and its export,
        /// adds it to the page's list and saves it; Position is not set here.
        /// </summary>
        public ExcelExportDataSource CopyDataSource(ExcelExportDataSource original, ExcelExportPage toPage)
        {
            var dataSourcePersister = persisterFactory.Get<ExcelExportDataSource>();
            var dataSource = new ExcelExportDataSource
            {
                TargetTypeName = original.TargetTypeName,
                ReferenceDataSourceId = original.ReferenceDataSourceId,
                ReferenceColumn = original.ReferenceColumn,
                Columns = original.Columns,
                ExportId = toPage.ExcelExportId,
                PageId = toPage.Id,
                Page = toPage,
                IsAttribute = original.IsAttribute,
                Filter = original.Filter,
                Name = original.Name,
                IsEditable = true
            };
            toPage.DataSources.Add(dataSource);
            dataSourcePersister.Save(dataSource);
            return dataSource;
        }

        /// <summary>
        /// Unsaved; the name is the localized text for the LANG_EXPORT key.
        /// </summary>
        public ExcelExport NewExport()
        {
            return new ExcelExport
            {
                Pages = new List<ExcelExportPage>(),
                Name = Language.GetLang("LANG_EXPORT"),
                IsEditable = true
            };
        }

        public ExcelExportPage NewPage(ExcelExport export)
        {
            var page = new ExcelExportPage
            {
                SheetName = Language.GetLang("LANG_SHEET") + (export.Pages.Count + 1),
                ExcelExportId = export.Id,
                StartingColumn = 1,
                StartingRow = 1,
                Position = export.Pages.Any() ? export.Pages.Max(p => p.Position) + 1 : 1,
                DataSources = new List<ExcelExportDataSource>(),
                IsEditable = true,
                Export = export
            };
            export.Pages.Add(page);
            return page;
        }

        /// <summary>
        /// Unsaved and with an empty name; only its page ids and links are set.
        /// </summary>
        public ExcelExportDataSource NewDataSource(ExcelExportPage page)
        {
            var dataSource = new ExcelExportDataSource
            {
                Name = string.Empty,
                PageId = page.Id,
                Page = page,
                IsEditable = true
            };
            page.DataSources.Add(dataSource);
            return dataSource;
        }

        /// <summary>
        /// Re-reads the export row, then queries only its pages and those pages' data sources, and
        /// wires them as GetExports does, without the run-type filter.
        /// </summary>
        public ExcelExport ReloadExport(ExcelExport export, IUserIdentity user, IUserPermission permission)
        {
            export = builderFactory.Get<ExcelExport>().Reload(export);

            var pages = builderFactory.Get<ExcelExportPage>()
                .Filter(f => f.Where(p => p.ExcelExportId).IsEqualTo(export.Id))
                .Get()
                .AsList();

            var dataSources = builderFactory.Get<ExcelExportDataSource>()
                .Filter(f => f.Where(ds => ds.PageId).In(pages.Select(p => p.Id)))
                .Get()
                .AsList();

            export.Pages = pages.Where(p => p.ExcelExportId == export.Id).OrderBy(p => p.Position).AsListOrEmpty();
            export.IsEditable = exportPermissionService.CanEditExport(export, user, permission);
            foreach (var page in export.Pages)
            {
                page.DataSources =
                    dataSources
                        .Where(d => d.PageId == page.Id)
                        .OrderBy(d => d.Position)
                        .AsListOrEmpty();
                page.IsEditable = export.IsEditable;
                page.Export = export;
                foreach (var dataSource in page.DataSources)
                {
                    dataSource.Page = page;
                    dataSource.IsEditable = export.IsEditable;
                }
            }

            return export;
        }

        /// <summary>
        /// Increments a trailing "(n)" or else appends " (1)": "Sales (2)" becomes "Sales (3)",
        /// "Sales" becomes "Sales (1)".
        /// </summary>
        private static string GenerateExportName(string exportName)
        {
            var duplicateNumberRegex = new Regex(@"\((?<number>\d+)\)$");

            if (duplicateNumberRegex.IsMatch(exportName))
            {
                try
                {
                    var match = duplicateNumberRegex.Match(exportName);
                    var number = match.Groups["number"].Value;
                    var numValue = Convert.ToInt32(number);
                    // Replace acts on every "(n)" in the name, so "Q(2) (2)" becomes "Q(3) (3)".
                    return exportName.Replace("(" + number + ")", string.Format("({0})", ++numValue));
                }
                catch (Exception)
                {
                    // Reached when the digit run is too large for Convert.ToInt32, which throws;
                    // the name then gets " (1)" appended like an unnumbered one.
                    return exportName + " (1)";
                }
            }

            return exportName + " (1)";
        }

        /// <summary>
        /// Reads one export with CreatedBy and its pages sorted by Position, and marks everything
        /// editable.
        /// </summary>
        private ExcelExport GetExport(int exportId)
        {
            var export = builderFactory.Get<ExcelExport>()
                .Including(x => x.CreatedBy)
                .GetItem(exportId);

            var pages = builderFactory.Get<ExcelExportPage>()
                .Filter(fb => fb.Where(p => p.ExcelExportId).IsEqualTo(exportId))
                .SortBy(p => p.Position)
                .Get()
                .AsListOrEmpty();

            var dataSources = builderFactory.Get<ExcelExportDataSource>()
                .Filter(fb => fb.Where(ds => ds.PageId).In(pages.Select(p => p.Id)))
                .Get()
                .AsListOrEmpty();

            export.Pages = pages;
            export.IsEditable = true;
            foreach (var page in export.Pages)
            {
                // Each page is given the same list, holding the data sources of all the export's
                // pages; when CopyExport calls this, the new export has no pages yet, so the lists
                // are empty.
                page.DataSources = dataSources;
                page.IsEditable = export.IsEditable;
                page.Export = export;
                foreach (var dataSource in page.DataSources)
                {
                    dataSource.IsEditable = export.IsEditable;
                    dataSource.Page = page;
                }
            }

            return export;
        }
    }
}
