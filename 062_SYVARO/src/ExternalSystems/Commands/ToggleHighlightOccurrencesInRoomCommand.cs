/*
 * Switches what the model viewer highlights for a selected item between its occurrences and the
 * room it occurs in. IsPressed holds the state and raises a property change on each set, and Title
 * reads it to pick the label. Execute flips IsPressed and then maps it onto the viewer's
 * HighlightArticleOption. The command is enabled only while connected to a model with the viewer
 * visible.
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
    public class ToggleHighlightOccurrencesInRoomCommand : MidafenCommand, ITwoStateCommand, ICanRaiseCanExecuteChanged
    {
        private readonly IIfcConnectionStatus ifcConnectionStatus;
        private bool isPressed;

        public ToggleHighlightOccurrencesInRoomCommand(Mediator scope, IIfcConnectionStatus ifcConnectionStatus) : base(scope)
        {
            this.ifcConnectionStatus = ifcConnectionStatus;
            // Starts pressed, so Title first returns the occurrences label; the viewer's option
            // itself is only set in Execute.
            IsPressed = true;
        }

        public override string Title
        {
            get
            {
                // Pressed gives the occurrences label, unpressed the rooms label.
                if (!IsPressed)
                {
                    return Language.GetLang("LANG_HIGHLIGHT_ROOMS");
                }

                return Language.GetLang("LANG_HIGHLIGHT_OCCURRENCES");
            }
        }

        public bool IsPressed
        {
            get { return isPressed; }
            set
            {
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
            // Returning before the flip leaves both IsPressed and the viewer untouched when no
            // viewer is shown.
            var ifcViewer = Scope.Views.GetIfShown<IfcViewerViewModel>();
            if (ifcViewer == null)
            {
                return;
            }

            // Flipped before mapping: starting pressed, the first Execute sets false and selects
            // RoomOccursIn, the next sets true and selects Item.
            IsPressed = !IsPressed;
            ifcViewer.EventHandler.HighlightArticleOption = IsPressed
                ? Desktop.Ifc.BaseIfcViewerEventHandler.HighlightOccurrenceOption.Item
                : Desktop.Ifc.BaseIfcViewerEventHandler.HighlightOccurrenceOption.RoomOccursIn;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
