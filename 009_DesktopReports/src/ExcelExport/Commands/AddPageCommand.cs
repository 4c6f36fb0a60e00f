/*
 * Adds a new page to the selected Excel export. Enablement accepts either an editable selected
 * export or a selected page whose export is editable, but execution reads only the selected
 * export. An export not yet stored is saved first. The service then creates the page for it, and
 * the scope's Add action stores the page with the page persister.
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
    internal class AddPageCommand : DesktopCommand
    {
        private readonly   IExcelReportService service;
        private readonly   IDbItemPersisterFactory persisterFactory;

        public AddPageCommand(Mediator scope, IExcelReportService service, IDbItemPersisterFactory persisterFactory)
            : base(scope)
        {
            this.service = service;
            this.persisterFactory = persisterFactory;
        }

        public override string Title => Language.GetLang("LANG_NEW");

        protected override bool CanExecuteCore(object parameter)
        {
            var export = this.Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            var exportEditable = export?.IsEditable ?? false;

            var page = this.Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault();
            // A selected page with no Export counts as not editable instead of throwing.
            var pageEditable = page?.Export != null && page.Export.IsEditable;

            return exportEditable || pageEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            GlobalMessenger.Publish(new PreviewSelectionChangedEvent());

            var exportPersister = this.persisterFactory.Get<Domain.ExcelExport>();
            var excelPagePersister = this.persisterFactory.Get<ExcelExportPage>();

            var currentExport = this.Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            // Only the export selection is consulted here, so nothing is added when no export is
            // selected, whatever page is selected.
            if (currentExport == null) return;

            if (currentExport.IsNew)
            {
                exportPersister.Save(currentExport);
            }

            var excelPage = this.service.NewPage(currentExport);

            // The save delegate stores the newly created page through the page persister.
            this.Scope.For<ExcelExportPage>().Add.Execute(excelPage, p => excelPagePersister.Save(excelPage));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
