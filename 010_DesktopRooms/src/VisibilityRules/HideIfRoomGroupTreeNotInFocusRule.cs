/*
 * Visibility rule that is visible only while the focused pane's view model type is exactly
 * RoomGroupTreeViewModel. The mediator's focus change event drives updates: IsVisible is
 * recomputed and Visible or Collapsed fired. The constructor reads the currently focused type.
 */
namespace Desktop.Rooms.VisibilityRules
{
    using System;
    using Desktop.Common;
    using Infrastructure.Notification;
    using Desktop.Rooms.Navigation;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Visibility;

    public sealed class HideIfRoomGroupTreeNotInFocusRule : IVisibilityRule
    {
        private readonly Mediator scope;

        public HideIfRoomGroupTreeNotInFocusRule(Mediator scope)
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
            // Compares against RoomGroupTreeViewModel; a derived type does not count.
            return focusedPaneViewModelType == typeof(RoomGroupTreeViewModel);
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            // The public setter allows a null VisibilityRuleChanged; then the handler exits before
            // recomputing IsVisible.
            if (this.VisibilityRuleChanged == null)
            {
                return;
            }

            this.IsVisible = this.CheckIfRoomFunctionTreeInFocus(e.ViewModelType);
            this.VisibilityRuleChanged.Fire(this.IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
