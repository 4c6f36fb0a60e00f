/*
 * Shows an element only while the first selected search has IsNew set, by following the search
 * selection of the given mediator scope. The constructor subscribes to selection changes and then
 * computes the starting state from the current selection. Each later change recomputes IsVisible
 * and fires VisibilityRuleChanged with Visible or Hidden.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    public class HideIfSavedSearchSelectionRule : IVisibilityRule
    {
        public HideIfSavedSearchSelectionRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.For<ISearch>().Selection.Changed.After += OnSearchSelectionChanged;
            IsVisible = CheckIfNoSavedSearchSelected(scope.For<ISearch>().Selection.Get());
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfNoSavedSearchSelected(IEnumerable<ISearch> selection)
        {
            var first = selection.FirstOrDefault();
            // An empty selection counts as no new search, so the rule hides.
            return first != null && first.IsNew;
        }

        private void OnSearchSelectionChanged(IEnumerable<ISearch> selection)
        {
            // If the event was set to null, the change is ignored and IsVisible keeps its old
            // value.
            if (VisibilityRuleChanged == null) return;
            IsVisible = CheckIfNoSavedSearchSelected(selection);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
