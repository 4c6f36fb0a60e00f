/*
 * Makes content visible only while the focused pane holds a list view model. The focused pane's
 * view model type comes from the mediator: first from its current focus, later from each focus
 * change event. That type is looked up among the module's shown panes. The result is true only if
 * such a pane exists and its view model implements IListWithBasicCommands.
 */
using Desktop.Common.MainViews;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Notification;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using System;

namespace Desktop.Common
{
    /// <summary>
    /// Used to determine if panel with list of objects is in focus.
    /// </summary>
    public class HideIfListNotInFocusRule : IVisibilityRule
    {
        private readonly IPerspectiveModule module;

        public HideIfListNotInFocusRule(Mediator scope, IPerspectiveModule module)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.module = module;
            scope.Focus.Changed += OnFocusChanged;

            IsVisible = CheckIfListInFocus(scope.Focus.GetFocusedPaneViewModelType());
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private bool CheckIfListInFocus(Type paneViewModelType)
        {
            // No focused pane type means no list in focus.
            if (paneViewModelType == null)
            {
                return false;
            }

            // A focused type that is not currently shown yields a null pane and therefore false.
            var pane = module.Views.GetIfShown(paneViewModelType);

            if (pane != null && pane.ViewModel is IListWithBasicCommands)
            {
                return true;
            }

            return false;
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            if (VisibilityRuleChanged != null)
            {
                IsVisible = CheckIfListInFocus(e.ViewModelType);
                VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
            }
        }
    }
}
