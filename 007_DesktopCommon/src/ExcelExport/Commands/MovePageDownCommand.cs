/*
 * Moves the selected page one place later in its export, using PageOrderingHelper both for the
 * boundary check and for the swap.
 */
using Desktop.Common.ExcelExport.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Languages;
using Infrastructure.Notification;

namespace Desktop.Common.ExcelExport.Commands
{
    internal class MovePageDownCommand : MovePageBaseCommand
    {
        private readonly PageOrderingHelper pageOrderingHelper;

        public MovePageDownCommand(Mediator scope, ISqlExecuter sqlExecuter, IDataSourceSelectionProvider selection, WeakEvent<ExcelExportPage> handler, 
            System.Func<bool> isDetailDirty) : base(scope, selection, handler, isDetailDirty)
        {
            this.pageOrderingHelper = new PageOrderingHelper(sqlExecuter);
        }

        public override string Title => Language.GetLang("LANG_MOVE_DOWN");


        /// <summary>
        /// Gives the export's highest position; the base disables the command when the page already
        /// sits there.
        /// </summary>
        protected override int CanMove(int exportId)
        {
            return this.pageOrderingHelper.LastPageFor(exportId);
        }

        protected override ExcelExportPage MovePage()
        {
            var page = Selection.Page;
            // Swaps positions in the database with the next page; the base fires the returned
            // page.
            this.pageOrderingHelper.MovePageDown(page);
            return page;
        }
    }
}
