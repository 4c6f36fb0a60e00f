/*
 * Shows or hides space objects in the model viewer. IsPressed is the toggle state, raising a
 * property change on each set, and Title reads it to choose between the hide and show labels.
 * Execute flips IsPressed and tells the viewer's navigation handler to toggle spaces, so the
 * command tracks the viewer only by flipping both together.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Frontend.Infrastructure.Commands;
using Integration.Concepts;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using SYVARO.ExternalSystems.ViewModels;
using IfcViewerViewModel = Desktop.Ifc.IfcViewerViewModel;

namespace SYVARO.ExternalSystems.Commands
{
    public class ToggleIfcSpacesCommand : MidafenCommand, ITwoStateCommand, ICanRaiseCanExecuteChanged
    {
        private readonly IIfcConnectionStatus ifcConnectionStatus;
        private bool isPressed;

        public ToggleIfcSpacesCommand(Mediator scope, IIfcConnectionStatus ifcConnectionStatus)  : base(scope)
        {
            // IsPressed is not set here, so it starts false and Title first returns the hide
            // label.
            this.ifcConnectionStatus = ifcConnectionStatus;
        }

        public override string Title 
        {
            get
            {
                if (!IsPressed)
                {
                    return Language.GetLang("LANG_HIDE_SPACES");
                }

                return Language.GetLang("LANG_SHOW_SPACES");
            }
        }

        public bool IsPressed
        {
            get { return isPressed; }
            set {
                isPressed = value;
                // Raised on every assignment, even when the value does not change.
                OnPropertyChanged(nameof(IsPressed));
            }
        }

        public override bool CanExecute(object parameter)
        {
            return ifcConnectionStatus.ConnectedToIfc && Scope.Views.IsVisible<IfcViewerViewModel>();
        }

        public override void Execute(object parameter)
        {
            var ifcViewer = Scope.Views.GetIfShown<IfcViewerViewModel>();
            if (ifcViewer == null)
            {
                return;
            }

            IsPressed = !IsPressed;
            // ToggleShowSpaces takes no target value, so the viewer flips its own setting rather
            // than reading IsPressed.
            ifcViewer.NavigationHandler.ToggleShowSpaces();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
