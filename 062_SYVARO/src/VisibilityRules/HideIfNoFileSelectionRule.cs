/*
 * Shows a command while at least one File is selected. The constructor hooks the File selection's
 * Changed.After event and reads the current selection for the start value. Each change fires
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

        private bool CheckIfAnyFileSelected(IList<File> selection)
        {
            // Enumerable.Any throws on a null list, so the selection source must supply a list,
            // which may be empty.
            return selection.Any();
        }

        private void OnFileSelectionChanged(IList<File> selection)
        {
            // With a null event the change is skipped, leaving IsVisible at its previous value.
            if (VisibilityRuleChanged == null)
            {
                return;
            }

            IsVisible = CheckIfAnyFileSelected(selection);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
