/*
 * Shows a command while the file panel is visible. The constructor subscribes to the mediator's
 * Views.Shown and Views.Hidden events and asks Views.IsVisible<FilePanelViewModel>() for the start
 * value. Both handlers ignore which pane changed and re-query the same check, so showing or hiding
 * any pane fires VisibilityRuleChanged again, even when the file panel's state is unchanged.
 */
using Desktop.Common.Notification;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using SYVARO.Files.ViewModels;
using FilePanelViewModel = Desktop.Common.Files.FilePanelViewModel;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace SYVARO.VisibilityRules
{
    public class HideIfFilePanelNotVisibleRule : IVisibilityRule
    {
        private readonly Mediator scope;

        public HideIfFilePanelNotVisibleRule(Mediator scope)
        {
            this.scope = scope;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.scope.Views.Shown += OnPaneShown;
            this.scope.Views.Hidden += OnPaneHidden;

            IsVisible = this.scope.Views.IsVisible<FilePanelViewModel>();
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        /// <summary>
        /// The pane argument is not inspected; the file panel's visibility is re-read from Views
        /// instead.
        /// </summary>
        private void OnPaneShown(Desktop.Common.Panes.IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            IsVisible = scope.Views.IsVisible<FilePanelViewModel>();
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }

        private void OnPaneHidden(Desktop.Common.Panes.IPaneContainerViewModel<Frontend.WPF.View.IView> pane)
        {
            IsVisible = scope.Views.IsVisible<FilePanelViewModel>();
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
