/*
 * Moves the selected page one position down within its export. The command disables itself when
 * the page already sits at the position the ordering helper reports as the last for that export.
 */
using Desktop.Common.ExcelExport.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class MovePageDownCommand : MovePageBaseCommand
    {
        private readonly PageOrderingHelper pageOrderingHelper;

        public MovePageDownCommand(Mediator scope, PageOrderingHelper helper) : base(scope)
        {
            this.pageOrderingHelper = helper;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_MOVE_DOWN"); }
        }

        protected override int CanMove(Domain.ExcelExport export)
        {
            // Gives the base class the last position for the page's export; a page at that
            // position cannot move down.
            return pageOrderingHelper.LastPageFor(export.Id);
        }

        protected override bool MovePage(ExcelExportPage page)
        {
            // update position for client
            Scope.For<ExcelExportPage>().Edit.Execute(page, p =>
            {
                // The helper changes the page's position; running it as an Edit action notifies
                // scope listeners of the change.
                pageOrderingHelper.MovePageDown(p);
                return true;
            });

            return true;
        }
    }
}
