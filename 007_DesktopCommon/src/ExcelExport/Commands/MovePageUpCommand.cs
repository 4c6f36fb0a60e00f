/*
 * Moves the selected page one place earlier in its export, using PageOrderingHelper both for the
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
    internal class MovePageUpCommand : MovePageBaseCommand
    {
        private readonly PageOrderingHelper pageOrderingHelper;

        public MovePageUpCommand(Mediator scope, ISqlExecuter sqlExecuter, IDataSourceSelectionProvider selection, WeakEvent<ExcelExportPage> handler, 
            System.Func<bool> isDetailDirty) : base(scope, selection, handler, isDetailDirty)
        {
           this.pageOrderingHelper = new PageOrderingHelper(sqlExecuter);
        }

        public override string Title => Language.GetLang("LANG_MOVE_UP");

        /// <summary>
        /// Gives the export's lowest position; the base disables the command when the page already
        /// sits there.
        /// </summary>
        protected override int CanMove(int exportId)
        {
            return this.pageOrderingHelper.FirstPageFor(exportId);
        }

        protected override ExcelExportPage MovePage()
        {
            var page = Selection.Page;
            // Swaps positions in the database with the previous page; the base fires the returned
            // page.
            this.pageOrderingHelper.MovePageUp(page);
            return page;
        }
    }
}
