/*
 * Visibility rule that is visible exactly while the area pane is shown in the perspective. It
 * listens to both Shown and Hidden, ignores which pane toggled, re-queries the area pane and fires
 * Visible or Collapsed. The initial state is read in the constructor.
 */
namespace Desktop.Rooms.VisibilityRules
{
    using Desktop.Common;
    using Desktop.Common.MainViews;
    using Desktop.Common.Panes;
    using Rooms.Area;

    public class HideIfAreaPaneNotVisibleRule : IVisibilityRule
    {
        private readonly IPerspectiveModule perspectiveModule;

        public HideIfAreaPaneNotVisibleRule(IPerspectiveModule perspectiveModule)
        {
            this.perspectiveModule = perspectiveModule;
            this.VisibilityRuleChanged = new Infrastructure.Notification.WeakEvent<Frontend.WPF.Visibility.ObjectVisibility>();
            // Any pane toggling triggers a re-check, so the event can fire with the same value as
            // before.
            this.perspectiveModule.Views.Shown += OnPaneToggled;
            this.perspectiveModule.Views.Hidden += OnPaneToggled;
            this.IsVisible = IsAreaPaneVisible();
        }

        public bool IsVisible { get; private set; }

        public Infrastructure.Notification.WeakEvent<Frontend.WPF.Visibility.ObjectVisibility> VisibilityRuleChanged { get; set; }
      
        private void OnPaneToggled(IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            this.IsVisible = this.IsAreaPaneVisible();
            // Subscribers receive ObjectVisibility rather than the bool; hidden maps to Collapsed.
            this.VisibilityRuleChanged.Fire(this.IsVisible ? Frontend.WPF.Visibility.ObjectVisibility.Visible : Frontend.WPF.Visibility.ObjectVisibility.Collapsed);
        }

        private bool IsAreaPaneVisible()
        {
            return perspectiveModule.Views.IsVisible(typeof(AreaPaneViewModel));
        }
    }
}
