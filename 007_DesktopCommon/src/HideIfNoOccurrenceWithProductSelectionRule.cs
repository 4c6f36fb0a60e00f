/*
 * Makes content visible only while the occurrence selection is non-empty and every selected
 * occurrence has a product. The constructor evaluates the current selection. Each After
 * notification of a selection change recomputes the value and fires Visible or Hidden.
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
    /// Used to determine if any Occurrence with Product is selected.
    /// </summary>
    public class HideIfNoOccurrenceWithProductSelectionRule : IVisibilityRule
    {
        public HideIfNoOccurrenceWithProductSelectionRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.For<Occurrence>().Selection.Changed.After += OnOccurrenceSelectionChanged;

            IsVisible = CheckIfAnyOccurrenceWithProductSelected(scope.For<Occurrence>().Selection.Get());
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfAnyOccurrenceWithProductSelected(IList<Occurrence> selection)
        {
            // The emptiness check is needed because All returns true for an empty list.
            if (selection.Any())
            {
                // A product counts only if ProductId has a value greater than zero. For example,
                // selecting ids 5 and null gives false, while 5 and 7 gives true.
                return selection.All(o => o.ProductId.HasValue && o.ProductId.Value > 0);
            }

            return false;
        }

        private void OnOccurrenceSelectionChanged(IList<Occurrence> selection)
        {
            var handler = VisibilityRuleChanged;
            if (handler == null)
            {
                return;
            }

            IsVisible = CheckIfAnyOccurrenceWithProductSelected(selection);
            handler.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
