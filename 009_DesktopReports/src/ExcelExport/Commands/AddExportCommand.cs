/*
 * Creates a new Excel export. The service builds the export, the scope's Add action stores it
 * through the export persister, and the new export then becomes the selected one. The class
 * declares no CanExecuteCore override and no minimum permissions.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Reports.Events;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class AddExportCommand : DesktopCommand
    {
        private readonly   IExcelReportService service;
        private readonly   IDbItemPersisterFactory persisterFactory;

        public AddExportCommand(Mediator scope, IExcelReportService service, IDbItemPersisterFactory persisterFactory)
            : base(scope)
        {
            this.service = service;
            this.persisterFactory = persisterFactory;
        }

        public override string Title => Language.GetLang("LANG_NEW");

        protected override void ExecuteCore(object parameter)
        {
            GlobalMessenger.Publish(new PreviewSelectionChangedEvent());
            var exportPersister = this.persisterFactory.Get<Domain.ExcelExport>();

            var export = service.NewExport();

            this.Scope.For<Domain.ExcelExport>().Add.Execute(export, e => exportPersister.Save(e));
            // Selecting the new export makes it the export that AddPageCommand reads as its
            // target.
            this.Scope.For<Domain.ExcelExport>().Selection.Set(export);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
