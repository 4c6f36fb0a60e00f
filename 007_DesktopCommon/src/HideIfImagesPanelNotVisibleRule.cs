/*
 * Tracks whether the Images pane, identified by ImagePaneViewModel, is shown in the perspective
 * module's views. Both the Shown and Hidden events are routed to UpdateVisibility, which asks the
 * views again and fires Visible or Hidden. The pane passed with the event plays no part.
 */
using Desktop.Common.Images.ViewModels;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    /// <summary>Used to determine if Images panel is visible.</summary>
    public class HideIfImagesPanelNotVisibleRule : IVisibilityRule
    {
        private readonly IPerspectiveModule module;

        public HideIfImagesPanelNotVisibleRule(IPerspectiveModule module)
        {
            this.module = module;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.module.Views.Shown += OnPaneShown;
            this.module.Views.Hidden += OnPaneHidden;
            IsVisible = this.module.Views.IsVisible<ImagePaneViewModel>();
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private void OnPaneShown(IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            UpdateVisibility();
        }

        private void OnPaneHidden(IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            UpdateVisibility();
        }

        /// <summary>
        /// Any pane's show or hide triggers this, so subscribers may receive a fire with an
        /// unchanged value, for example Visible again after some other pane is hidden.
        /// </summary>
        private void UpdateVisibility()
        {
            IsVisible = module.Views.IsVisible<ImagePaneViewModel>() ;
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
