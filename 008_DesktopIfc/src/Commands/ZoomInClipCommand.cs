/*
 * Toolbar command that calls ZoomInClip on the visible IFC viewer's navigation handler. It is
 * enabled only while a data source is connected and the IFC viewer is shown, and that state is
 * rechecked when the connection or the views change.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Languages;

namespace Desktop.Ifc.Commands
{
    public class ZoomInClipCommand : ViewCommandBase
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        public ZoomInClipCommand(Mediator scope, IPerspectiveModule module, IExternalDataSourceRegistry externalDataSourceRegistry)
            : base(scope, module)
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;

            RefreshCanExecuteWhen(this.externalDataSourceRegistry.ConnectionChanged);
            RefreshCanExecuteWhenViewsChange();
        }

        public override string Title => Language.GetLang("LANG_ZOOM_IN_CLIP");

        protected override bool CanExecuteCore(object parameter)
        {
            return externalDataSourceRegistry.IsConnected && CurrentModule.Views.IsVisible<IfcViewerViewModel>();
        }

        protected override void ExecuteCore(object parameter)
        {
            var ifcViewerViewModel = CurrentModule.Views.GetIfShown<IfcViewerViewModel>();
            // The null check covers a viewer that is no longer shown at click time; then nothing
            // happens.
            ifcViewerViewModel?.NavigationHandler.ZoomInClip();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No permission is required; connection and viewer visibility alone gate it.
            return DesktopCommand.EmptyPermissionChecks;
        }
    }
}
