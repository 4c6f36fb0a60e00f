/*
 * Toolbar toggle that shows or hides IFC spaces in the visible IFC viewer through its navigation
 * handler. The pressed state is a field of this command, starting false, and is not read back from
 * the viewer. The title switches between the show-spaces and hide-spaces texts with it. Enablement
 * needs a connection and a visible viewer.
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
    /// Used to show or hide all IFC spaces of the current model view in the viewer
    /// </summary>
    public class ToggleIfcSpacesCommand : ViewCommandBase, ITwoStateCommand
    {
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        /// <summary>
        /// Changed only by this command's execution or setter, so it tracks this command's clicks,
        /// not space visibility changed elsewhere.
        /// </summary>
        private bool isPressed;

        public ToggleIfcSpacesCommand(Mediator scope, IExternalDataSourceRegistry dataSourceRegistry, IPerspectiveModule module)
            : base(scope, module)
        {
            this.dataSourceRegistry = dataSourceRegistry;

            RefreshCanExecuteWhen(this.dataSourceRegistry.ConnectionChanged);
            RefreshCanExecuteWhenViewsChange();
        }

        public override string Title => IsPressed ? Language.GetLang("LANG_SHOW_SPACES") : Language.GetLang("LANG_HIDE_SPACES");

        public bool IsPressed
        {
            get => isPressed;
            set
            {
                isPressed = value;
                OnPropertyChanged(nameof(IsPressed));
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
                // With no viewer shown, the flag is left alone so it flips only when
                // ToggleShowSpaces is actually called.
                return;
            }

            // The flag is flipped before the handler call, so IsPressed listeners are notified
            // first.
            IsPressed = !IsPressed;

            ifcViewerViewModel.NavigationHandler.ToggleShowSpaces();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return DesktopCommand.EmptyPermissionChecks;
        }
    }
}
