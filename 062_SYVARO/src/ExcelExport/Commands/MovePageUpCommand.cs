/*
 * Moves the selected page one step toward lower positions by swapping it with its previous
 * neighbour through PageOrderingHelper; it is disabled when the page holds its export's lowest
 * position.
 */
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using SYVARO.ExcelExport.ViewModels;

namespace SYVARO.ExcelExport.Commands
{
    internal class MovePageUpCommand : MovePageBaseCommand
    {
        public MovePageUpCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<global::Domain.ExcelExportPage> handler, System.Func<bool> isDetailDirty)
            : base(scope, selection, handler, isDetailDirty)
        {
        }

        public override string Title { get { return Language.GetLang("LANG_MOVE_UP"); } }

        protected override int CanMove(int exportId)
        {
            // The lowest position in the export is the boundary for moving up.
            return PageOrderingHelper.FirstPageFor(exportId);
        }

        protected override global::Domain.ExcelExportPage MovePage()
        {
            var page = Selection.Page;
            // The swap is written to the database only; the same page object is returned and its
            // Position property is not updated here.
            PageOrderingHelper.MovePageUp(page);
            return page;
        }
    }
}
