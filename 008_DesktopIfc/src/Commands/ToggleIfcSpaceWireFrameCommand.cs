/*
 * Toolbar toggle that flips the IFC viewer's Wired flag. The pressed state is read from that flag
 * each time instead of being stored. The command is enabled only while a data source is connected
 * and the IFC viewer is visible, rechecked on connection and view changes.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Languages;

namespace Desktop.Ifc.Commands
{
    /// <summary>
    /// Used to toggle IFC spaces of the IFC model to wireframe
    /// </summary>
    public class ToggleIfcSpaceWireFrameCommand : ViewCommandBase, ITwoStateCommand
    {
        private readonly IExternalDataSourceRegistry dataSourceRegistry;

        public ToggleIfcSpaceWireFrameCommand(Mediator scope, IExternalDataSourceRegistry dataSourceRegistry, IPerspectiveModule module)
            : base(scope, module)
        {
            this.dataSourceRegistry = dataSourceRegistry;

            RefreshCanExecuteWhen(this.dataSourceRegistry.ConnectionChanged);
            RefreshCanExecuteWhenViewsChange();
        }

        public override string Title => Language.GetLang("LANG_SPACE_WIREFRAME");

        public bool IsPressed
        {
            get
            {
                var ifcViewerViewModel = CurrentModule.Views.GetIfShown<IfcViewerViewModel>();
                // False whenever the viewer is not shown, so the button then appears released.
                return ifcViewerViewModel != null && ifcViewerViewModel.Viewer.Wired;
            }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return dataSourceRegistry.IsConnected && CurrentModule.Views.IsVisible<IfcViewerViewModel>();
        }

        protected override void ExecuteCore(object parameter)
        {
            var ifcViewerViewModel = CurrentModule.Views.GetIfShown<IfcViewerViewModel>();
            if (ifcViewerViewModel == null)
            {
                return;
            }

            // Flip the viewer's flag, then raise IsPressed so the toolbar re-reads it from the
            // viewer.
            ifcViewerViewModel.Viewer.Wired = !ifcViewerViewModel.Viewer.Wired;
            OnPropertyChanged(nameof(IsPressed));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No permission is required; connection and viewer visibility alone gate the command.
            return DesktopCommand.EmptyPermissionChecks;
        }
    }
}
