/*
 * Adds an ordinary data source to an Excel export page. The target page is the selected page or,
 * if no page is selected, the page of the selected data source. The command is enabled when either
 * of those is editable. A page not yet stored is saved first. The service then creates the data
 * source for that page and presets it to the first export type available to the user, using the
 * type's stored name and its display text. Finally the data source goes through the scope's Add
 * action, which saves it with the data-source persister.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Reports.Events;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class AddDataSourceCommand : DesktopCommand
    {
        private readonly   IExcelReportService service;
        private readonly   IDbItemPersisterFactory persisterFactory;
        private readonly AvailableExportTypesForUserService typesForUserService;

        public AddDataSourceCommand(Mediator scope, IExcelReportService service, IDbItemPersisterFactory persisterFactory, AvailableExportTypesForUserService typesForUserService)
            : base(scope)
        {
            this.service = service;
            this.persisterFactory = persisterFactory;
            this.typesForUserService = typesForUserService;
        }

        public override string Title => Language.GetLang("LANG_ADD_DATA_SOURCE");

        protected override bool CanExecuteCore(object parameter)
        {
            var page = this.Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault();
            var pageEditable = page?.IsEditable ?? false;

            var dataSource = this.Scope.For<ExcelExportDataSource>().Selection.Get().FirstOrDefault();
            var dataSourceEditable = dataSource?.Page.IsEditable ?? false;

            // With neither a page nor a data source selected, both flags are false and the command
            // is disabled.
            return pageEditable || dataSourceEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            GlobalMessenger.Publish(new PreviewSelectionChangedEvent());

            var excelPagePersister = this.persisterFactory.Get<ExcelExportPage>();
            var excelDataSourcePersister = this.persisterFactory.Get<ExcelExportDataSource>();

            // A selected page takes precedence over the page owning the selected data source.
            var currentExcelPage = this.Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault()
                ?? this.Scope.For<ExcelExportDataSource>().Selection.Get().FirstOrDefault()?.Page;
            if (currentExcelPage == null) return;

            if (currentExcelPage.IsNew)
            {
                excelPagePersister.Save(currentExcelPage);
            }
            // First() throws if the user has no export types at all. Item1 is the type, mapped to
            // its stored name for TargetTypeName, and Item2 becomes the data source's Name.
            var firstType = typesForUserService.GetTypesForExport().First();
            var exportDataSource = service.NewDataSource(currentExcelPage);
            exportDataSource.TargetTypeName = NameToTypeMapping.GetNameForType(firstType.Item1);
            exportDataSource.Name = firstType.Item2;

            this.Scope.For<ExcelExportDataSource>().Add.Execute(exportDataSource, d => excelDataSourcePersister.Save(d));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
