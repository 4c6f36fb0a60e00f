/*
 * Command that opens column editing for whichever pane has focus. It asks the scope's focus
 * tracker for the focused pane's view-model type and looks that pane up among the views the
 * perspective currently shows. It then forwards to the view model's EditColumns.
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
    public class AddRemoveColumnsCommand : DesktopCommand
    {
        private readonly IPerspectiveModule perspectiveModule;

        public AddRemoveColumnsCommand(Mediator scope, IPerspectiveModule perspectiveModule) 
            : base(scope)
        {
            this.perspectiveModule = perspectiveModule;
            Title = Language.GetLang("LANG_EDIT_COLUMN_SETTINGS");
        }

        public override string Title { get; }

        protected override void ExecuteCore(object parameter)
        {
            // The type alone identifies the pane, so GetIfShown returns null when no pane of that
            // type is on screen.
            var vmType = Scope.Focus.GetFocusedPaneViewModelType();
            IPaneContainerViewModel<IView> paneVm = perspectiveModule.Views.GetIfShown(vmType);
            // The command quietly does nothing, rather than failing, when the focused pane is
            // hidden or is not a list offering basic commands.
            if (paneVm == null || !(paneVm.ViewModel is IListWithBasicCommands))
                return;

            ((IListWithBasicCommands)paneVm.ViewModel).EditColumns();
        }

        /// <summary>
        /// Returns the base's empty set, so no minimum permission is demanded before running.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
