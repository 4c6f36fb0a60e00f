/*
 * Stores the first selected Excel export page in the shared page clipboard so other code can read
 * it. Only the reference is kept; no page is duplicated here.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Reports.ExcelExport;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class CopyPageCommand : DesktopCommand
    {
        private readonly IExcelPageClipboard clipboard;

        public CopyPageCommand(Mediator scope, IExcelPageClipboard clipboard) : base(scope)
        {
            this.clipboard = clipboard;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_COPY"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Enabled whenever any page is selected; when several are selected, only the first is
            // copied.
            return Scope.For<ExcelExportPage>().Selection.Any();
        }

        protected override void ExecuteCore(object parameter)
        {
            var page = Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault();
            // Assigning Page also fires the clipboard's Changed event.
            clipboard.Page = page;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
            => EmptyPermissionChecks;
    }
}
