/*
 * Makes content visible while at least one Product is selected. The value is first taken from the
 * mediator's current product selection. It is then recomputed on each After notification of a
 * selection change, followed by a Visible or Hidden fire.
 */
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common
{
    /// <summary>
    /// Used to determine if any Product is selected.
    /// </summary>
    public class HideIfNoProductSelectionRule : IVisibilityRule
    {
        public HideIfNoProductSelectionRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.For<Product>().Selection.Changed.After += OnProductSelectionChanged;

            // The initial check calls Any directly on the current selection, which gives the same
            // result as CheckIfAnyProductSelected.
            IsVisible = scope.For<Product>().Selection.Get().Any();
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfAnyProductSelected(IList<Product> selection)
        {
            return selection.Any();
        }

        private void OnProductSelectionChanged(IList<Product> selection)
        {
            var handler = VisibilityRuleChanged;
            if (handler == null)
            {
                return;
            }

            IsVisible = CheckIfAnyProductSelected(selection);
            handler.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
