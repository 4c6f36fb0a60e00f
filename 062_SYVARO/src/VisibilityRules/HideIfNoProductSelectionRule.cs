/*
 * Shows a command while at least one Product is selected. The constructor subscribes to the
 * Product selection's Changed.After event and reads the current selection. Each change fires
 * VisibilityRuleChanged with Visible for a non-empty list and Collapsed for an empty one.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Notification;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Domain;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace SYVARO.VisibilityRules
{
    public class HideIfNoProductSelectionRule : IVisibilityRule
    {
        public HideIfNoProductSelectionRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.For<Product>().Selection.Changed.After += OnProductSelectionChanged;
            // This applies the same Any() test as CheckIfAnyProductSelected, written inline on the
            // current selection.
            IsVisible = scope.For<Product>().Selection.Get().Any();
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfAnyProductSelected(IList<Product> selection)
        {
            // Enumerable.Any throws on a null list, so the selection must arrive as a list,
            // possibly empty.
            return selection.Any();
        }

        private void OnProductSelectionChanged(IList<Product> selection)
        {
            // A null event means the change is ignored and IsVisible is not refreshed.
            if (VisibilityRuleChanged == null)
            {
                return;
            }

            IsVisible = CheckIfAnyProductSelected(selection);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
