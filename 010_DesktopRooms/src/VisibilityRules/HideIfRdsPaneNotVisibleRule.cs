/*
 * Visibility rule that is visible exactly while the RoomOrRoomGroupRdsPaneViewModel pane is shown
 * in the perspective. It listens to both Shown and Hidden, ignores which pane changed, re-queries
 * that pane and fires Visible or Collapsed. The constructor sets the initial state.
 */
namespace Desktop.Rooms.VisibilityRules
{
    using Desktop.Common;
    using Desktop.Common.MainViews;
    using Desktop.Common.Panes;
    using Rooms.RDS.Panes;

    public class HideIfRdsPaneNotVisibleRule : IVisibilityRule
    {
        private readonly IPerspectiveModule perspectiveModule;

        public HideIfRdsPaneNotVisibleRule(IPerspectiveModule perspectiveModule)
        {
            this.perspectiveModule = perspectiveModule;
            this.VisibilityRuleChanged = new Infrastructure.Notification.WeakEvent<Frontend.WPF.Visibility.ObjectVisibility>();
            // Every pane toggle causes a re-check, so the event may repeat an unchanged value.
            this.perspectiveModule.Views.Shown += OnPaneToggled;
            this.perspectiveModule.Views.Hidden += OnPaneToggled;
            this.IsVisible = IsRoomDataSheetPaneVisible();
        }

        public bool IsVisible { get; private set; }

        public Infrastructure.Notification.WeakEvent<Frontend.WPF.Visibility.ObjectVisibility> VisibilityRuleChanged { get; set; }

        private void OnPaneToggled(IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            this.IsVisible = this.IsRoomDataSheetPaneVisible();
            // A hidden pane maps to Collapsed, not Hidden, for subscribers.
            this.VisibilityRuleChanged.Fire(this.IsVisible ? Frontend.WPF.Visibility.ObjectVisibility.Visible : Frontend.WPF.Visibility.ObjectVisibility.Collapsed);
        }

        private bool IsRoomDataSheetPaneVisible()
        {
            return this.perspectiveModule.Views.IsVisible(typeof(RoomOrRoomGroupRdsPaneViewModel));
        }
    }
}
