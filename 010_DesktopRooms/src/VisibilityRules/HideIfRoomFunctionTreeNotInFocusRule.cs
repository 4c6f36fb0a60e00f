/*
 * Visibility rule that is visible only while the focused pane's view model type is exactly
 * RoomFunctionTreeViewModel. It listens to the mediator's focus change event, updates IsVisible
 * and fires Visible or Collapsed. The constructor reads the currently focused type.
 */
namespace Desktop.Rooms.VisibilityRules
{
    using System;
    using Desktop.Common;
    using Infrastructure.Notification;
    using Desktop.Rooms.Navigation;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Visibility;

    public sealed class HideIfRoomFunctionTreeNotInFocusRule : IVisibilityRule
    {
        private readonly Mediator scope;

        public HideIfRoomFunctionTreeNotInFocusRule(Mediator scope)
        {
            this.scope = scope;
            this.VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();

            this.scope.Focus.Changed += this.OnFocusChanged;
            this.IsVisible = this.CheckIfRoomFunctionTreeInFocus(this.scope.Focus.GetFocusedPaneViewModelType());
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfRoomFunctionTreeInFocus(Type focusedPaneViewModelType)
        {
            // Exact type equality: a derived view model type counts as not in focus.
            return focusedPaneViewModelType == typeof(RoomFunctionTreeViewModel);
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            // VisibilityRuleChanged has a public setter; when it has been set to null, the handler
            // returns early and IsVisible is not updated either.
            if (this.VisibilityRuleChanged == null)
            {
                return;
            }

            this.IsVisible = this.CheckIfRoomFunctionTreeInFocus(e.ViewModelType);
            this.VisibilityRuleChanged.Fire(this.IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
