/*
 * Shared rename command for report folders. Running it does not rename anything itself. It hooks
 * the injected handler onto the selected node's OnRenamed event and switches the node into rename
 * mode; the handler saves the result and unhooks itself when editing ends.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Reports.ReportViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public abstract class RenameFolderCommandBase<TLevel, TItem> : DesktopCommand where TLevel:ReportLevelBase where TItem : DbParametricItem 
    {
        /// <summary>
        /// Set once per instance, unlike the expression-bodied titles of the other folder commands,
        /// which are looked up on every read.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_RENAME");

        private readonly IRenameHandler handler;

        protected RenameFolderCommandBase(Mediator scope, IRenameHandler handler) : base(scope)
        {
            this.handler = handler;
            ConfigureRefreshConditions();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return Enumerable.Empty<IStaticPermissionCheck>();
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return HasValidSelection(parameter);
        }

        protected override void ExecuteCore(object parameter)
        {
            var selection = (ProjectReportLevelViewModelBase) parameter;
            // A null parameter passes CanExecute but casts to null, so nothing happens. Nodes that
            // refuse renaming are skipped as well.
            if (selection != null && selection.CanRename)
            {
                // The handler removes this subscription in OnFinishedRenaming, so each execution
                // attaches it for a single rename.
                selection.OnRenamed += handler.OnFinishedRenaming;
                selection.RenameMode = true;
            }
        }

        private bool HasValidSelection(object parameter)
        {
            return parameter == null || parameter is ProjectReportLevelViewModelBase;
        }

        private void ConfigureRefreshConditions()
        {
            RefreshCanExecuteWhenSelectionChange<TLevel>();
            RefreshCanExecuteWhenItemChange<TLevel>();

            RefreshCanExecuteWhenSelectionChange<TItem>();
            RefreshCanExecuteWhenItemChange<TItem>();

            RefreshCanExecuteWhenFocusChange();
        }
    }
}
