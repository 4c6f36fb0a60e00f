/*
 * Moves the selected page one step toward higher positions by swapping it with its next neighbour
 * through PageOrderingHelper; it is disabled when the page holds its export's highest position.
 */
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using SYVARO.ExcelExport.ViewModels;

namespace SYVARO.ExcelExport.Commands
{
    internal class MovePageDownCommand : MovePageBaseCommand
    {
        public MovePageDownCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<global::Domain.ExcelExportPage> handler, System.Func<bool> isDetailDirty)
            : base(scope, selection, handler, isDetailDirty)
        {
        }

        public override string Title { get { return Language.GetLang("LANG_MOVE_DOWN"); } }

        protected override int CanMove(int exportId)
        {
            // The highest position in the export is the boundary for moving down.
            return PageOrderingHelper.LastPageFor(exportId);
        }

        protected override global::Domain.ExcelExportPage MovePage()
        {
            var page = Selection.Page;
            // The swap is written to the database only; the same page object is returned and its
            // Position property is not updated here.
            PageOrderingHelper.MovePageDown(page);
            return page;
        }
    }
}
