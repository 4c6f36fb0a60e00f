/*
 * Produces one empty built-in export for each mapped type that has a translated plural name and
 * that the permission service lets the given user select. The query is deferred, so each
 * enumeration checks permissions again and builds new export objects.
 */
using System;
using Domain;
using Domain.Services.ExcelExports;
using System.Collections.Generic;
using System.Linq;
using Languages;

namespace Desktop.Reports.ExcelExport
{
    using ExcelExport = Domain.ExcelExport;

    public class EmptyExcelExportFactory
    {
        private readonly ExportPermissionService permissionService;

        public EmptyExcelExportFactory(ExportPermissionService permissionService)
        {
            this.permissionService = permissionService;
        }

        public IEnumerable<ExcelExport> GetForUser(IUserPermission forUser)
        {
            return NameToTypeMapping.GetAllMappedTypes().Where(type => CanBuild(type, forUser)).Select(type => BuildEmpty(type));
        }

        private bool CanBuild(Type type, IUserPermission forUser)
        {
            // A type with no plural name is left out; the same name becomes the export's title in
            // BuildEmpty.
            bool isEnumerable = NameToTypeMapping.GetTranslatedPluralNameForType(type) != null;
            bool hasRights = this.permissionService.CanUserSelectType(type, forUser);

            return isEnumerable && hasRights;
        }

        /// <summary>
        /// Uses the same single page and data source layout as the default builders, targeted at
        /// the given type.
        /// </summary>
        private ExcelExport BuildEmpty(Type type)
        {
            string name = NameToTypeMapping.GetTranslatedPluralNameForType(type);

            ExcelExport export = new BuiltInExcelExport() { Name = name };

            ExcelExportPage page = new ExcelExportPage()
            {
                Export = export,
                Position = 1,
                IsEditable = true,
                StartingRow = 1,
                StartingColumn = 1,
                SheetName = Language.GetLang("LANG_SHEET")
            };

            ExcelExportDataSource dataSource = new ExcelExportDataSource()
            {
                Page = page,
                IsEditable = true,
                TargetTypeName = NameToTypeMapping.GetNameForType(type),
                Name = export.Name,
            };

            // Starts with an empty columns array rather than null.
            dataSource.Columns = new string[] { };

            page.DataSources = new List<ExcelExportDataSource>() { dataSource };
            export.Pages = new List<ExcelExportPage>() { page };

            return export;
        }
    }
}
