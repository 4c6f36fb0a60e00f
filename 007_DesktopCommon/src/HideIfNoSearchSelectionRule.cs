/*
 * Makes content visible while any search is selected. Visibility is computed from the mediator's
 * current search selection in the constructor. It is recomputed on each After notification of a
 * selection change, each time firing Visible or Hidden to subscribers.
 */
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common
{
    /// <summary>
    /// Used to determine if Seach is selected.
    /// </summary>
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

        private bool CheckIfAnySearchSelected(IEnumerable<ISearch> selection)
        {
            ISearch firstSelectedSearch = selection.FirstOrDefault();

            // Only the first item is tested, and only for null. An empty selection, or one whose
            // first entry is null, therefore gives false.
            return firstSelectedSearch != null;
        }

        private void OnSearchSelectionChanged(IEnumerable<ISearch> selection)
        {
            var handler = VisibilityRuleChanged;
            if (handler == null)
            {
                return;
            }

            IsVisible = CheckIfAnySearchSelected(selection);
            handler.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
