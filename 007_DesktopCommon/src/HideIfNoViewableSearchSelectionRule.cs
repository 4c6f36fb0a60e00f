/*
 * Makes content visible only when the first selected search may be opened in the editor, as
 * reported by its CanViewInEditor. The constructor checks the current search selection and
 * subscribes to the After phase of selection changes. On each change the value is recomputed and
 * Visible or Hidden is fired.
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
    /// Used to determine may Search be opened in panel.
    /// </summary>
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

        private bool CheckIfAnyViewableSearchSelected(IEnumerable<ISearch> selection)
        {
            var firstSelectedSearch = selection.FirstOrDefault();

            // An empty selection short-circuits to false before CanViewInEditor is called;
            // searches after the first are not consulted.
            return firstSelectedSearch != null && firstSelectedSearch.CanViewInEditor();
        }

        private void OnSearchSelectionChanged(IEnumerable<ISearch> selection)
        {
            // With a null event property nothing is recomputed.
            var handler = VisibilityRuleChanged;
            if (handler == null)
            {
                return;
            }

            IsVisible = CheckIfAnyViewableSearchSelected(selection);
            handler.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
