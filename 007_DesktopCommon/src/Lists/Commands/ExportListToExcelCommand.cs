/*
 * Command that exports the focused pane's list to Excel. It resolves the focused pane the same way
 * as the column-editing command: it takes the focused view-model type, finds the shown pane for
 * it, and checks that the view model implements IListWithBasicCommands.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Languages;

namespace Desktop.Common.Lists.Commands
{
    public class ExportListToExcelCommand : DesktopCommand
    {
        private readonly IPerspectiveModule perspectiveModule;

        public ExportListToExcelCommand(Mediator scope, IPerspectiveModule perspectiveModule) 
            : base(scope)
        {
            this.perspectiveModule = perspectiveModule;
            // The title is read once, in the current language, when the command is built.
            Title = Language.GetLang("LANG_EXPORT_TO_EXCEL");
        }

        public override string Title { get; }

        protected override void ExecuteCore(object parameter)
        {
            var vmType = Scope.Focus.GetFocusedPaneViewModelType();
            IPaneContainerViewModel<IView> paneVm = perspectiveModule.Views.GetIfShown(vmType);
            // Missing or non-list panes end the command early; otherwise the pane's full title is
            // passed along to name the export.
            if (paneVm == null || !(paneVm.ViewModel is IListWithBasicCommands))
                return;
            ((IListWithBasicCommands)paneVm.ViewModel).ExportToExcel(paneVm.ViewModel.Title.FullTitle);
        }

        /// <summary>
        /// No minimum permissions are required.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
