/*
 * Shows a command while the first selected search can be edited by the current user. The user is
 * stored at construction. The rule subscribes to the ISearch selection's Changed.After event and
 * evaluates the current selection once. Each change re-runs the check on the new list and fires
 * VisibilityRuleChanged.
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
    public class HideIfNoEditableSearchSelectionRule : IVisibilityRule
    {
        /// <summary>
        /// Kept because every re-check passes this user to CanEdit.
        /// </summary>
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

        private bool CheckIfEditableSearchSelected(IList<ISearch> selection)
        {
            // Only the first item counts: [readOnly, editable] hides the command, while [editable,
            // readOnly] shows it. An empty list yields null and therefore false without calling
            // CanEdit.
            var firstSearch = selection.FirstOrDefault();
            return firstSearch != null && firstSearch.CanEdit(user);
        }

        private void OnSearchSelectionChanged(IList<ISearch> selection)
        {
            if (VisibilityRuleChanged == null)
            {
                return;
            }

            IsVisible = CheckIfEditableSearchSelected(selection);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
