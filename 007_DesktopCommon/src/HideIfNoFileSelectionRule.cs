/*
 * Makes content visible while at least one File is selected in the mediator's selection. The
 * constructor reads the current selection. Each After notification of a selection change
 * recomputes the value and fires Visible or Hidden.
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
    /// Used to determine if any File item is selected.
    /// </summary>
    public class HideIfNoFileSelectionRule : IVisibilityRule
    {
        public HideIfNoFileSelectionRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            scope.For<File>().Selection.Changed.After += OnFileSelectionChanged;

            IsVisible = CheckIfAnyFileSelected(scope.For<File>().Selection.Get());
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfAnyFileSelected(IEnumerable<File> selection)
        {
            // Any is true for one or more items, so selecting two files gives the same result as
            // selecting one.
            return selection.Any();
        }

        private void OnFileSelectionChanged(IEnumerable<File> selection)
        {
            // If the property was set to null, IsVisible is left unchanged.
            var handler = VisibilityRuleChanged;
            if (handler == null)
            {
                return;
            }

            IsVisible = CheckIfAnyFileSelected(selection);
            handler.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
