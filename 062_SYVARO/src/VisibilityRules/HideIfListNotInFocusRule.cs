/*
 * Shows a command while the focused pane hosts a list with basic list commands. On construction
 * and on each Focus.Changed event, the focused pane's view model type is looked up among the shown
 * views. The rule is visible only if such a pane is shown and its view model implements
 * IListWithBasicCommands, and the result is pushed through VisibilityRuleChanged.
 */
using Desktop.Common.Notification;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Frontend.Controls.WPF.Lists;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using System;

namespace SYVARO.VisibilityRules
{
    public class HideIfListNotInFocusRule : IVisibilityRule
    {
        private readonly Mediator scope;

        public HideIfListNotInFocusRule(Mediator scope)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();

            this.scope = scope;
            this.scope.Focus.Changed += OnFocusChanged;

            IsVisible = CheckIfListInFocus(this.scope.Focus.GetFocusedPaneViewModelType());
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfListInFocus(Type paneViewModelType)
        {
            // A null pane type gives false before Views is queried.
            if (paneViewModelType == null)
            {
                return false;
            }

            // If GetIfShown returns null, no shown pane matches the type and the command is
            // hidden. The interface test is made on the pane's view model instance, not on the
            // type that was passed in.
            var visiblePane = scope.Views.GetIfShown(paneViewModelType);
            if (visiblePane != null && visiblePane.ViewModel is IListWithBasicCommands)
            {
                return true;
            }

            return false;
        }

        private void OnFocusChanged(Type focusedEntityType, Type focusedPaneViewModelType)
        {
            // The entity type argument is unused, and nothing is recomputed while the event is
            // null.
            if (VisibilityRuleChanged != null)
            {
                IsVisible = CheckIfListInFocus(focusedPaneViewModelType);
                VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
            }
        }
    }
}
