/*
 * Shows a command while the first selected search is new (IsNew true). This is the reverse of
 * HideIfNoSavedSearchSelectionRule, except that an empty selection hides the command in both
 * rules. The constructor subscribes to the ISearch selection's Changed.After event and evaluates
 * the current selection. Each change re-checks the new list and fires VisibilityRuleChanged.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Notification;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Domain;
using Domain.Services.Filter;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace SYVARO.VisibilityRules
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

        private bool CheckIfNoSavedSearchSelected(IList<ISearch> selection)
        {
            // A true result here means the first search is new: [new, saved] shows the command,
            // while [saved] and [] hide it.
            var firstSearch = selection.FirstOrDefault();
            return firstSearch != null && firstSearch.IsNew;
        }

        private void OnSearchSelectionChanged(IList<ISearch> selection)
        {
            // When the event is null, the change is dropped without updating IsVisible.
            if (VisibilityRuleChanged == null)
            {
                return;
            }

            IsVisible = CheckIfNoSavedSearchSelected(selection);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
