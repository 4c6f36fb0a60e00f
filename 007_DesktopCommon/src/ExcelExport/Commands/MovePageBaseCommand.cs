/*
 * Shared base for moving a page one step in its export's order. CanExecuteCore enables the command
 * only for an editable page that is not already at the boundary position returned by the
 * subclass's CanMove. ExecuteCore blocks while the detail view is dirty, then fires the weak event
 * with the page returned by MovePage.
 */
using System.Collections.Generic;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using Infrastructure.Notification;

namespace Desktop.Common.ExcelExport.Commands
{
    internal abstract class MovePageBaseCommand : DesktopCommand
    {
        private readonly WeakEvent<ExcelExportPage> handler;
        private readonly System.Func<bool> isDetailDirty;

        protected MovePageBaseCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<ExcelExportPage> handler, System.Func<bool> isDetailDirty) : base(scope)
        {
            Selection = selection;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
        }

        protected IDataSourceSelectionProvider Selection { get; }

        protected override bool CanExecuteCore(object parameter)
        {
            if (Selection.Page == null || !Selection.Page.IsEditable)
            {
                return false;
            }


            var exportId = Selection.Export.Id;
            var pagePosition = Selection.Page.Position;

            // CanMove returns a boundary position, not a flag. Example: with positions 1 to 4,
            // moving down is disabled for the page at 4, because LastPageFor returns 4. Each
            // evaluation of CanExecute runs this database query.
            return CanMove(exportId) != pagePosition;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (isDetailDirty.Invoke())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            this.handler.Fire(MovePage());
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return DesktopCommand.EmptyPermissionChecks;
        }

        /// <summary>
        /// Subclasses return the first or the last position of the export, and the page at that
        /// position cannot move further.
        /// </summary>
        protected abstract int CanMove(int exportId);

        /// <summary>
        /// Subclasses change the stored order and return the page that listeners should receive.
        /// </summary>
        protected abstract ExcelExportPage MovePage();
    }
}
