/*
 * Shared context-menu delete for report folders of level type TLevel. ExecuteCore checks that the
 * selected tree node has no children, asks for confirmation and calls the subclass's DeleteFolder.
 * Only when that succeeds does it remove the node from its parent. CanExecute is re-queried when
 * the selection, the items or the focus change, for both the level type and the item type TItem.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Reports.ReportViewModels;
using Domain;
using Frontend.Controls.WPF.BasicTreeView;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public abstract class DeleteFolderCommandBase<TLevel, TItem> : DesktopCommand where TLevel:ReportLevelBase where TItem : DbParametricItem
    {
        private readonly IMessageBoxService messageBoxService;
        public override string Title => Language.GetLang("LANG_DELETE");

        protected DeleteFolderCommandBase(Mediator scope, IMessageBoxService messageBoxService) : base(scope)
        {
            this.messageBoxService = messageBoxService;
            ConfigureRefreshConditions();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        /// <summary>
        /// Only a non-null tree item counts as valid, as ExecuteCore assumes one.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return HasValidSelection(parameter);
        }

        protected override void ExecuteCore(object parameter)
        {
            var selection = (ProjectReportLevelViewModelBase) parameter;
            // A folder with any child node is refused with a hint to remove its subfolders first,
            // before any confirmation is asked.
            if (!IsEmptyFolder(selection))
            {
                messageBoxService.Inform(Language.GetLang("LANG_REMOVE_SUBFOLDERS"), Language.GetLang("LANG_INFORMATION"));
                return;
            }

            if (!DeletionIsConfirmed(selection.ReportLevel)) return;
            // The cast yields null when the node's level isn't a TLevel; each subclass treats null
            // as a failed delete.
            if (!DeleteFolder(selection.ReportLevel as TLevel))
            {
                messageBoxService.Error(Language.GetLang("LANG_COULD_NOT_DELETE_FOLDER"));
                return;
            }

            // The node is removed only after a successful delete, so a cancelled or failed delete
            // leaves it in the tree.
            selection.Parent.RemoveChild(selection);
        }

        private bool DeletionIsConfirmed(ReportLevelBase reportLevel)
        {
            return messageBoxService.Confirm(Language.GetLang("LANG_CONFIRM_DELETE_REPORT_LEVEL", reportLevel.Name), Language.GetLang("LANG_DELETE_REPORT_LEVEL"));
        }

        protected abstract bool DeleteFolder(TLevel reportLevel);

        private bool HasValidSelection(object parameter)
        {
            return parameter is ProjectReportLevelViewModelBase;
        }

        private bool IsEmptyFolder(ReportLevelViewModel reportLevelViewModel)
        {
            return reportLevelViewModel.Children.Cast<ITreeItemViewModel>().IsNullOrEmpty();
        }

        /// <summary>
        /// Registered once, from the constructor, so that CanExecute is re-queried on selection,
        /// item or focus changes of either type.
        /// </summary>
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
