/*
 * Makes content visible only when the first selected search has already been saved, meaning its
 * IsNew flag is false. The current selection is checked in the constructor and again on each After
 * notification of a search selection change. After each check, Visible or Hidden is fired.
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

        private bool CheckIfSavedSearchSelected(IEnumerable<ISearch> selection)
        {
            ISearch firstSelectedSearch = selection.FirstOrDefault();

            // An empty selection and a new, unsaved first search both give false; later selected
            // searches are not examined.
            return firstSelectedSearch != null && !firstSelectedSearch.IsNew;
        }

        private void OnSearchSelectionChanged(IEnumerable<ISearch> selection)
        {
            // A null event property skips the update.
            var handler = VisibilityRuleChanged;
            if (handler == null)
            {
                return;
            }

            IsVisible = CheckIfSavedSearchSelected(selection);
            handler.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
