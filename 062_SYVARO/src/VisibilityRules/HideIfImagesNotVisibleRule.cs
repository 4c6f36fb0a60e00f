/*
 * Keeps IsVisible in step with whether an ImagePaneViewModel pane is shown, using the mediator's
 * Views service. The constructor subscribes to Views.Shown and Views.Hidden and reads the start
 * value. Either event re-reads Views.IsVisible<ImagePaneViewModel>() and fires
 * VisibilityRuleChanged, so every pane show or hide produces a notification, even one that leaves
 * the image pane unchanged.
 */
using Desktop.Common.Notification;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using Desktop.Common.Images.ViewModels;

namespace SYVARO.VisibilityRules
{
    /// <summary>
    /// Shows its command while the images pane is visible.
    /// </summary>
    public class HideIfImagesNotVisibleRule : IVisibilityRule
    {
        private readonly Mediator scope;

        public HideIfImagesNotVisibleRule(Mediator scope)
        {
            this.scope = scope;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.scope.Views.Shown += OnPaneShown;
            this.scope.Views.Hidden += OnPaneHidden;

            IsVisible = this.scope.Views.IsVisible<ImagePaneViewModel>();
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        /// <summary>
        /// The pane passed in is not examined; for example, hiding an unrelated pane still re-reads
        /// the image pane state and fires the event.
        /// </summary>
        private void OnPaneShown(Desktop.Common.Panes.IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            IsVisible = scope.Views.IsVisible<ImagePaneViewModel>();
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }

        private void OnPaneHidden(Desktop.Common.Panes.IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            IsVisible = scope.Views.IsVisible<ImagePaneViewModel>();
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
