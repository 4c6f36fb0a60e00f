/*
 * Tracks whether the Log panel, identified by LogWrapperViewModel, is shown in the perspective
 * module's views. One handler serves both the Shown and Hidden events. Every show or hide of any
 * pane therefore re-queries the views and fires Visible or Hidden.
 */
using Desktop.Common.Logs.LogEntries;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    /// <summary>Used to determine if Log panel is visible.</summary>
    public class HideIfLogPanelNotVisibleRule : IVisibilityRule
    {
        private readonly IPerspectiveModule module;

        public HideIfLogPanelNotVisibleRule(IPerspectiveModule module)
        {
            this.module = module;

            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            // One method can handle both events because the pane argument is ignored and the state
            // is recomputed from scratch.
            this.module.Views.Shown += OnPaneVisibleChange;
            this.module.Views.Hidden += OnPaneVisibleChange;

            IsVisible = this.module.Views.IsVisible<LogWrapperViewModel>();
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private void OnPaneVisibleChange(IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            IsVisible = module.Views.IsVisible<LogWrapperViewModel>();
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
