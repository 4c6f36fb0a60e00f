/*
 * Visibility rule that is visible only while the focused pane's view model type is exactly
 * RoomLevelAreaListViewModel. It follows the mediator's focus change event, recomputing IsVisible
 * and firing Visible or Collapsed. The constructor reads the currently focused type.
 */
namespace Desktop.Rooms.VisibilityRules
{
    using System;
    using Desktop.Common;
    using Infrastructure.Notification;
    using Desktop.Rooms.Area.RoomLevels;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Visibility;

    public sealed class HideIfRoomLevelAreaListNotInFocusRule : IVisibilityRule
    {
        private readonly Mediator scope;

        public HideIfRoomLevelAreaListNotInFocusRule(Mediator scope)
        {
            this.scope = scope;
            this.VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();

            this.scope.Focus.Changed += this.OnFocusChanged;
            this.IsVisible = this.CheckIfRoomLevelAreaListInFocus(this.scope.Focus.GetFocusedPaneViewModelType());
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfRoomLevelAreaListInFocus(Type focusedPaneViewModelType)
        {
            // Exact type equality, so a derived view model type counts as not focused.
            return focusedPaneViewModelType == typeof(RoomLevelAreaListViewModel);
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            // VisibilityRuleChanged can be set to null through its public setter; in that case
            // IsVisible also stays unchanged.
            if (this.VisibilityRuleChanged == null)
            {
                return;
            }

            this.IsVisible = this.CheckIfRoomLevelAreaListInFocus(e.ViewModelType);
            this.VisibilityRuleChanged.Fire(this.IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
