/*
 * Toolbar command that calls ZoomInTop on the visible IFC viewer's navigation handler. It is
 * enabled only while a data source is connected and the IFC viewer is shown, rechecked on
 * connection and view changes.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Languages;

namespace Desktop.Ifc.Commands
{
    public class ZoomInTopCommand : ViewCommandBase
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        public ZoomInTopCommand(Mediator scope, IPerspectiveModule module, IExternalDataSourceRegistry externalDataSourceRegistry)
            : base(scope, module)
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;

            RefreshCanExecuteWhen(this.externalDataSourceRegistry.ConnectionChanged);
            RefreshCanExecuteWhenViewsChange();
        }

        public override string Title => Language.GetLang("LANG_ZOOM_TOP");

        protected override bool CanExecuteCore(object parameter)
        {
            return externalDataSourceRegistry.IsConnected && CurrentModule.Views.IsVisible<IfcViewerViewModel>();
        }

        protected override void ExecuteCore(object parameter)
        {
            // A viewer that is no longer shown yields null, and the command then does nothing.
            CurrentModule.Views.GetIfShown<IfcViewerViewModel>()?.NavigationHandler.ZoomInTop();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No permission is required; connection and viewer visibility alone gate it.
            return DesktopCommand.EmptyPermissionChecks;
        }
    }
}
