/*
 * Shared logic for moving the selected page one step up or down within its export. Subclasses
 * supply the boundary position and perform the move. The base class disables the command at that
 * boundary and refuses to run while the detail view has unsaved edits. Otherwise it fires the
 * handler event with the page the subclass returns.
 */
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using System;
using System.Windows;
using SYVARO.ExcelExport.ViewModels;
using Domain;

namespace SYVARO.ExcelExport.Commands
{
    internal abstract class MovePageBaseCommand : DesktopCommand
    {
        private readonly WeakEvent<global::Domain.ExcelExportPage> handler;
        private readonly System.Func<bool> isDetailDirty;

        protected IDataSourceSelectionProvider Selection { get; }

        protected MovePageBaseCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<global::Domain.ExcelExportPage> handler, System.Func<bool> isDetailDirty)
            : base(scope)
        {
            this.Selection = selection;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Pages that are missing or not editable cannot be moved, so the boundary query is
            // skipped for them.
            if (Selection.Page == null || !Selection.Page.IsEditable)
            {
                return false;
            }

            // CanMove returns the boundary position, not a bool. Example: with positions 1 to 4
            // and page 4 selected, the down command gets 4 and is disabled, while the up command
            // gets 1 and stays enabled.
            var firstOrLastPosition = CanMove(Selection.Export.Id);
            var selectedPosition = Selection.Page.Position;

            return selectedPosition != firstOrLastPosition;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            // MovePage runs only after the dirty check, so the database swap never happens while
            // edits are pending.
            handler.Fire(MovePage());
        }

        /// <summary>
        /// Subclasses return the position past which the page cannot move: the lowest or the
        /// highest in the export.
        /// </summary>
        protected abstract int CanMove(int exportId);
        protected abstract global::Domain.ExcelExportPage MovePage();

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
