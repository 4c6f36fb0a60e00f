/*
 * Shows a command only while the focused pane's view model type is exactly
 * ArticleLevelTreeViewModel. The constructor subscribes to the mediator's Focus.Changed event and
 * reads the currently focused pane type for the start value. Each focus change recomputes
 * IsVisible and fires VisibilityRuleChanged with Visible or Collapsed.
 */
using Desktop.Common.Notification;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using System;

namespace SYVARO.VisibilityRules
{
    public class HideIfArticleLevelTreeNotInFocusRule : IVisibilityRule
    {
        private readonly Mediator scope;

        public HideIfArticleLevelTreeNotInFocusRule(Mediator scope)
        {
            this.scope = scope;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.scope.Focus.Changed += OnFocusChanged;

            IsVisible = CheckIfArticleLevelTreeInFocus(this.scope.Focus.GetFocusedPaneViewModelType());
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfArticleLevelTreeInFocus(Type focusedPaneViewModelType)
        {
            // The comparison is exact type equality, so a subclass of the tree view model or a
            // null type gives false.
            return focusedPaneViewModelType == typeof(Articles.ViewModels.ArticleLevelTreeViewModel);
        }

        /// <summary>
        /// Only the pane view model type decides; the focused entity type is ignored.
        /// </summary>
        private void OnFocusChanged(Type focusedEntityType, Type focusedPaneViewModelType)
        {
            // If the event was replaced with null through its public setter, IsVisible is not
            // refreshed either and keeps its last value.
            if (VisibilityRuleChanged == null)
            {
                return;
            }

            IsVisible = CheckIfArticleLevelTreeInFocus(focusedPaneViewModelType);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
