/*
 * Makes content visible only while the focused pane's view model type is exactly
 * ClassificationTabViewModel. The initial value comes from the mediator's current focus. Each
 * focus change recomputes the value from the event's view model type and fires Visible or Hidden.
 */
using Desktop.Common.Classification.ViewModels;
using Frontend.Infrastructure.Notification;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using System;

namespace Desktop.Common
{
    /// <summary>
    /// Used to determine if Classification panel is visible.
    /// </summary>
    public class HideIfClassificationPaneNotInFocusRule : IVisibilityRule
    {
        public HideIfClassificationPaneNotInFocusRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.Focus.Changed += OnFocusChanged;

            IsVisible = CheckIfClassificationPaneInFocus(scope.Focus.GetFocusedPaneViewModelType());
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfClassificationPaneInFocus(Type focusedPaneViewModelType)
        {
            // Exact type equality is used, so a subclass of ClassificationTabViewModel, or a null
            // type, counts as not in focus.
            return focusedPaneViewModelType == typeof(ClassificationTabViewModel);
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            // A null VisibilityRuleChanged skips both the recompute and the fire.
            var handler = VisibilityRuleChanged;
            if (handler == null)
            {
                return;
            }

            IsVisible = CheckIfClassificationPaneInFocus(e.ViewModelType);
            handler.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
