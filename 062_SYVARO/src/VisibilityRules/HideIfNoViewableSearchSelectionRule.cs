/*
 * Shows a command while the first selected search reports CanViewInEditor as true. The constructor
 * subscribes to the ISearch selection's Changed.After event and evaluates the current selection.
 * Each change re-checks the new list and fires VisibilityRuleChanged with Visible or Collapsed.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Notification;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Domain.Services.Filter;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace SYVARO.VisibilityRules
{
    public class HideIfNoViewableSearchSelectionRule : IVisibilityRule
    {
        public HideIfNoViewableSearchSelectionRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.For<ISearch>().Selection.Changed.After += OnSearchSelectionChanged;

            IsVisible = CheckIfAnyViewableSearchSelected(scope.For<ISearch>().Selection.Get());
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfAnyViewableSearchSelected(IList<ISearch> selection)
        {
            var firstSearch = selection.FirstOrDefault();
            // CanViewInEditor is asked only of the first entry. An empty selection or a null first
            // entry short-circuits to false before the call, and [notViewable, viewable] hides the
            // command.
            return firstSearch != null && firstSearch.CanViewInEditor();
        }

        private void OnSearchSelectionChanged(IList<ISearch> selection)
        {
            // With the event set to null, the change is skipped and IsVisible keeps its last
            // value.
            if (VisibilityRuleChanged == null)
            {
                return;
            }

            IsVisible = CheckIfAnyViewableSearchSelected(selection);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
