/*
 * Visibility rule for a toolbar group: the group is visible while at least one of its buttons has
 * CanBeVisible set. The value is computed once at construction and again on each change to the
 * group's Buttons collection, and each change fires VisibilityRuleChanged with Visible or
 * Collapsed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Desktop.Common.VisibilityRules;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    public class HideIfAllButtonStaticPermissionChecksFail: IVisibilityRule
    {
        public HideIfAllButtonStaticPermissionChecksFail(ToolbarGroupViewModel group)
        {
            group.Buttons.CollectionChanged += ButtonsOnCollectionChanged;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            IsVisible = GetIsVisible(group.Buttons);
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private static bool GetIsVisible(IEnumerable<ToolbarButtonViewModel> buttons)
        {
            // An empty group gives false, so the group is hidden.
            return buttons.Any(b => b.CanBeVisible);
        }

        private void ButtonsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The sender must be the Buttons collection that was subscribed to in the constructor,
            // or the cast throws.
            var buttons = (ObservableCollection<ToolbarButtonViewModel>)sender;
            IsVisible = GetIsVisible(buttons);
            // Fires on every collection change, even when the visibility stays the same.
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
