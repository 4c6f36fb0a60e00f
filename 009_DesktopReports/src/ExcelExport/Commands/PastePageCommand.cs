/*
 * Pastes the clipboard's page into the first selected export as a new page. Execution is enabled
 * only when an editable export is selected and the clipboard holds a page. On execute, an unsaved
 * export is saved first, the service copies the page, and the copy is linked to the export and
 * renamed. The scope's Add notification then announces the new page.
 */
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class PastePageCommand : DesktopCommand
    {
        readonly IExcelPageClipboard clipboard;
        readonly IExcelReportService service;
        private readonly IDbItemPersisterFactory persisterFactory;
        public PastePageCommand(Mediator scope, 
            IExcelPageClipboard clipboard, 
            IExcelReportService service,
            IDbItemPersisterFactory persisterFactory) : base(scope)
        {
            this.clipboard = clipboard;
            this.service = service;
            this.persisterFactory = persisterFactory;
            // Re-runs CanExecute whenever the clipboard changes, since a page appearing or
            // disappearing flips the clipboard check.
            this.clipboard.Changed += () => RaiseCanExecuteChanged();
        }

        public override string Title => Language.GetLang("LANG_PASTE");

        protected override bool CanExecuteCore(object parameter)
        {
            var export = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            return export != null
                   && export.IsEditable
                   && clipboard.Page != null;
        }

        protected override void ExecuteCore(object parameter)
        {
            var exportPersister = this.persisterFactory.Get<Domain.ExcelExport>();
            var export = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            // Only a new export is saved here; an existing export, or none, skips the save and
            // goes straight to the copy.
            if (export?.IsNew == true)
            {
                exportPersister.Save(export);
            }
            var sourcePage = clipboard.Page;
            var newPage = service.CopyPage(sourcePage, export);
            newPage.Export = export;
            // Example: a source sheet named Sales yields "Sales - " followed by the localized word
            // for copy.
            newPage.SheetName = sourcePage.SheetName + " - " + Language.GetLang("LANG_COPY");
            Scope.For<ExcelExportPage>().Add.FireAfter(newPage);
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;
    }
}
