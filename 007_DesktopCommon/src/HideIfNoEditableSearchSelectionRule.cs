/*
 * Makes content visible only when the current user can edit the first selected search. The rule
 * subscribes to the After phase of the search selection's Changed event and evaluates the current
 * selection in the constructor. On each later change it recomputes the value and fires Visible or
 * Hidden.
 */
using Domain;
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
    /// Used to determine if editable Search is selected.
    /// </summary>
    public class HideIfNoEditableSearchSelectionRule : IVisibilityRule
    {
        private readonly IUser user;

        public HideIfNoEditableSearchSelectionRule(Mediator scope, IUser user)
        {
            this.user = user;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.For<ISearch>().Selection.Changed.After += OnSearchSelectionChanged;

            IsVisible = CheckIfEditableSearchSelected(scope.For<ISearch>().Selection.Get());
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfEditableSearchSelected(IEnumerable<ISearch> selection)
        {
            // Only the first selected search is checked; others in a multi-selection are ignored,
            // and an empty selection gives false.
            ISearch firstSelectedSearch = selection.FirstOrDefault();

            // CanEdit receives both the user's name and the user object held since construction.
            return firstSelectedSearch != null && firstSelectedSearch.CanEdit(user.UserName, user);
        }

        private void OnSearchSelectionChanged(IEnumerable<ISearch> selection)
        {
            var handler = VisibilityRuleChanged;
            if (handler == null)
            {
                return;
            }

            IsVisible = CheckIfEditableSearchSelected(selection);
            handler.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
