/*
 * Shows a command while the first selected search is not new, that is, its IsNew is false. The
 * constructor subscribes to the ISearch selection's Changed.After event and evaluates the current
 * selection once. Each change re-runs the check and fires VisibilityRuleChanged with Visible or
 * Collapsed.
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
    public class HideIfNoSavedSearchSelectionRule : IVisibilityRule
    {
        public HideIfNoSavedSearchSelectionRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.For<ISearch>().Selection.Changed.After += OnSearchSelectionChanged;
   
            IsVisible = CheckIfSavedSearchSelected(scope.For<ISearch>().Selection.Get());
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfSavedSearchSelected(IList<ISearch> selection)
        {
            // Only the first item is tested: [saved, new] shows the command, [new, saved] hides
            // it, and an empty list hides it.
            var firstSearch = selection.FirstOrDefault();
            return firstSearch != null && !firstSearch.IsNew;
        }

        private void OnSearchSelectionChanged(IList<ISearch> selection)
        {
            // When the event is null, the selection change is dropped and IsVisible stays stale.
            if (VisibilityRuleChanged == null)
            {
                return;
            }

            IsVisible = CheckIfSavedSearchSelected(selection);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
