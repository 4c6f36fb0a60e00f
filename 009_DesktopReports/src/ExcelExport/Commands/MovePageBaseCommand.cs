/*
 * Template for moving the selected Excel export page by one step. Subclasses report a boundary
 * position through CanMove and perform the move in MovePage. Both enablement and execution require
 * a selected page that is editable, and ExecuteCore wraps MovePage in the scope's Edit operation.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal abstract class MovePageBaseCommand : DesktopCommand
    {
        protected MovePageBaseCommand(Mediator scope) : base(scope)
        {
        }
        protected override bool CanExecuteCore(object parameter)
        {
            var page = Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault();
            if (page == null || !page.IsEditable)
                return false;

            var currentPosition = page.Position;

            // CanMove returns a position, not a boolean, and the command is disabled when the page
            // already sits there. Example: with a boundary of 3, a page at 3 is disabled and a
            // page at 2 is enabled.
            return CanMove(page.Export) != currentPosition;
        }

        protected override void ExecuteCore(object parameter)
        {
            var page = Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault();
            // Repeats the enablement guard because execution can be requested after the selection
            // has changed.
            if (page == null || !page.IsEditable)
                return;

            // Only the first selected page is moved.
            Scope.For<ExcelExportPage>().Edit.Execute(page, p => MovePage(p));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
            => EmptyPermissionChecks;

        protected abstract int CanMove(Domain.ExcelExport export);

        protected abstract bool MovePage(ExcelExportPage page);
    }
}
