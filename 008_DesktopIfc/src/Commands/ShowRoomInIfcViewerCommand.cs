/*
 * Command that switches the IFC viewer to the space-details view and zooms in from the top. It is
 * enabled only while a data source is connected and the viewer is visible.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Languages;

namespace Desktop.Ifc.Commands
{
    public class ShowRoomInIfcViewerCommand : Desktop.Rooms.Ifc.IShowRoomInIfcViewerCommand
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        public ShowRoomInIfcViewerCommand(Mediator scope, IPerspectiveModule module, IExternalDataSourceRegistry externalDataSourceRegistry) : base(scope, module)
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            RefreshCanExecuteWhen(this.externalDataSourceRegistry.ConnectionChanged);
            // Both refreshes are registered because the enabled state depends on the connection
            // and on which views are visible.
            RefreshCanExecuteWhenViewsChange();
        }

        public override string Title => Language.GetLang("LANG_SHOW_IN_IFC_VIEWER");
        protected override bool CanExecuteCore(object parameter)
        {
            return externalDataSourceRegistry.IsConnected && CurrentModule.Views.IsVisible<IfcViewerViewModel>();
        }

        protected override void ExecuteCore(object parameter)
        {
            // The viewer is fetched again and null-checked, since GetIfShown can return null. The
            // view type is set before zooming.
            var viewer = CurrentModule.Views.GetIfShown<IfcViewerViewModel>();
            viewer?.NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.SpaceDetails);

            viewer?.NavigationHandler.ZoomInTop();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;
    }
}
