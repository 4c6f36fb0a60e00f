/*
 * Shows a command only while the focused pane's view model type is exactly
 * ClassificationPaneViewModel. The constructor hooks the mediator's Focus.Changed event and reads
 * the currently focused pane type for the start value. Each focus change recomputes IsVisible and
 * fires VisibilityRuleChanged with Visible or Collapsed.
 */
using Desktop.Common.Notification;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using System;

namespace SYVARO.VisibilityRules
{
    public class HideIfClassificationPaneNotInFocusRule : IVisibilityRule
    {
        private readonly Mediator scope;

        public HideIfClassificationPaneNotInFocusRule(Mediator scope)
        {
            this.scope = scope;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.scope.Focus.Changed += OnFocusChanged;

            IsVisible = CheckIfClassificationPaneInFocus(this.scope.Focus.GetFocusedPaneViewModelType());
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfClassificationPaneInFocus(Type focusedPaneViewModelType)
        {
            // This is exact type equality, so a derived view model type or a null type gives
            // false.
            return focusedPaneViewModelType == typeof(Navigation.ClassificationPaneViewModel);
        }

        /// <summary>
        /// The focused entity type is ignored; only the pane view model type counts.
        /// </summary>
        private void OnFocusChanged(Type focusedEntityType, Type focusedPaneViewModelType)
        {
            // With the event set to null through its public setter, the change is skipped and
            // IsVisible keeps its old value.
            if (VisibilityRuleChanged == null)
            {
                return;
            }

            IsVisible = CheckIfClassificationPaneInFocus(focusedPaneViewModelType);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
