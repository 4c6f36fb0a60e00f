/*
 * Moves the selected page one position up within its export. The command disables itself when the
 * page already sits at the position the ordering helper reports as the first for that export.
 */
using Desktop.Common.ExcelExport.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class MovePageUpCommand : MovePageBaseCommand
    {
        private readonly PageOrderingHelper pageOrderingHelper;

        public MovePageUpCommand(Mediator scope, PageOrderingHelper helper) : base(scope)
        {
            this.pageOrderingHelper = helper;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_MOVE_UP"); }
        }

        protected override int CanMove(Domain.ExcelExport export)
        {
            // Gives the base class the first position for the page's export; a page at that
            // position cannot move up.
            return pageOrderingHelper.FirstPageFor(export.Id);
        }

        protected override bool MovePage(ExcelExportPage page)
        {
            // update position for client
            Scope.For<ExcelExportPage>().Edit.Execute(page, p =>
            {
                // The helper changes the page's position; running it as an Edit action notifies
                // scope listeners of the change.
                pageOrderingHelper.MovePageUp(p);
                return true;
            });

            return true;
        }
    }
}
