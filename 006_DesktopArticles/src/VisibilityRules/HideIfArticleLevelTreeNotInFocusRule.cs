/*
 * Visibility rule that is visible only while the focused pane's view model type is exactly
 * LazyArticleLevelTreeViewModel. The initial state comes from the scope's current focus; each
 * later focus change updates IsVisible and fires VisibilityRuleChanged.
 */
using Desktop.Common;
using Desktop.Common.LazyTreeViews;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Articles.VisibilityRules
{
    public class HideIfArticleLevelTreeNotInFocusRule : IVisibilityRule
    {
        public HideIfArticleLevelTreeNotInFocusRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.Focus.Changed += OnFocusChanged;
            IsVisible = CheckIfArticleLevelTreeInFocus(scope.Focus.GetFocusedPaneViewModelType());
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfArticleLevelTreeInFocus(System.Type focusedPaneViewModelType)
        {
            // Exact type equality, so a view model derived from LazyArticleLevelTreeViewModel
            // counts as not in focus.
            return focusedPaneViewModelType == typeof(LazyArticleLevelTreeViewModel);
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            // When VisibilityRuleChanged is null, IsVisible is not updated either. Otherwise the
            // event fires on every focus change, even when visibility stays the same.
            if (VisibilityRuleChanged == null) return;

            IsVisible = CheckIfArticleLevelTreeInFocus(e.ViewModelType);

            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
