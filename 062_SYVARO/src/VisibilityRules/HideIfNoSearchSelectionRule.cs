/*
 * Shows a command whenever the ISearch selection has a first entry. The constructor subscribes to
 * the selection's Changed.After event and reads the current selection. Each change recomputes
 * IsVisible and fires VisibilityRuleChanged with Visible or Collapsed.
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
    public class HideIfNoSearchSelectionRule : IVisibilityRule
    {
        public HideIfNoSearchSelectionRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.For<ISearch>().Selection.Changed.After += OnSearchSelectionChanged;

            IsVisible = CheckIfAnySearchSelected(scope.For<ISearch>().Selection.Get());
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfAnySearchSelected(IList<ISearch> selection)
        {
            // This equals a non-empty test as long as the list holds no null entries; a null first
            // element counts as no selection, so [null, search] hides the command.
            var firstSearch = selection.FirstOrDefault();
            return firstSearch != null;
        }

        private void OnSearchSelectionChanged(IList<ISearch> selection)
        {
            // A null event skips both the recomputation and the notification.
            if (VisibilityRuleChanged == null)
            {
                return;
            }

            IsVisible = CheckIfAnySearchSelected(selection);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
