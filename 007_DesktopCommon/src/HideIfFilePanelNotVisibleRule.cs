/*
 * Tracks whether the File panel is currently shown in the perspective module's views. The
 * constructor subscribes to both the Shown and Hidden events of the views and reads the initial
 * state. Showing or hiding any pane, not just the File panel, triggers a fresh IsVisible check for
 * FilePanelViewModel and fires Visible or Hidden.
 */
using Desktop.Common.Files;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    /// <summary>Used to determine if File panel is visible.</summary>
    public class HideIfFilePanelNotVisibleRule : IVisibilityRule
    {
        private readonly IPerspectiveModule module;

        public HideIfFilePanelNotVisibleRule(IPerspectiveModule module)
        {
            this.module = module;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.module.Views.Shown += OnPaneShown;
            this.module.Views.Hidden += OnPaneHidden;
            IsVisible = this.module.Views.IsVisible<FilePanelViewModel>();
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        /// <summary>
        /// The pane argument is ignored; visibility is re-queried from the module instead.
        /// </summary>
        private void OnPaneShown(IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            UpdateVisibility();
        }

        private void OnPaneHidden(IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            IsVisible = module.Views.IsVisible<FilePanelViewModel>();
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
