/*
 * Shared context-menu and toolbar command that adds a report folder of type TLevel. ExecuteCore
 * asks the subclass for a new level and parents it under the first selected TLevel in the scope.
 * It then saves it through the subclass and raises the after-add event only when the save
 * succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Reports.ReportViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public abstract class NewFolderCommandBase<TLevel, TItem> : DesktopCommand
        where TLevel : ReportLevelBase where TItem : DbParametricItem
    {
        private readonly IMessageBoxService messageBoxService;

        public override string Title => Language.GetLang("LANG_MIDAFEN_NEW_FOLDER");

        protected NewFolderCommandBase(Mediator scope, IMessageBoxService messageBoxService) : base(scope)
        {
            this.messageBoxService = messageBoxService;
            ConfigureRefreshConditions();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return HasValidSelection(parameter);
        }

        protected override void ExecuteCore(object parameter)
        {
            var level = CreateLevel();
            // The parent comes from the scope's current TLevel selection, not from the command
            // parameter. With nothing selected, ParentId keeps whatever CreateLevel gave it.
            var parentLevel = Scope.For<TLevel>().Selection.Get().FirstOrDefault();
            if (parentLevel != null)
                level.ParentId = parentLevel.Id;

            if (!Save(level))
            {
                messageBoxService.Error(Language.GetLang("LANG_COULD_NOT_CREATE_NEW_FOLDER"));
                return;
            }

            // Reached only after a successful save, so listeners are not told about a folder that
            // failed to save.
            Scope.For<TLevel>().Add.FireAfter(level);
        }

        protected abstract TLevel CreateLevel();

        protected abstract bool Save(TLevel level);

        /// <summary>
        /// Null and a toolbar button are accepted as well as the tree nodes, because ExecuteCore
        /// never reads the parameter.
        /// </summary>
        private bool HasValidSelection(object parameter)
        {
            return parameter == null
                   || parameter is RootCustomReportLevelViewModelBase
                   || parameter is ProjectReportLevelViewModelBase
                   || parameter is ToolbarButtonViewModel;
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
