/*
 * Visibility rule for a toolbar tab: the tab is visible while at least one of its groups has
 * CanBeVisible set. The value is computed at construction and again whenever the Groups collection
 * changes, and each change fires VisibilityRuleChanged with Visible or Collapsed.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Desktop.Common.VisibilityRules;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    public class HideIfAllGroupStaticPermissionCheckFails: IVisibilityRule
    {
        public HideIfAllGroupStaticPermissionCheckFails(ToolbarTabViewModel tab)
        {
            // Only additions and removals trigger a recompute (and notify), not changes inside a group.
            tab.Groups.CollectionChanged += GroupsOnCollectionChanged;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            IsVisible = GetIsVisible(tab.Groups);
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private static bool GetIsVisible(ObservableCollection<ToolbarGroupViewModel> collection)
        {
            // A tab with no groups gives false and is collapsed.
            return collection.Any(b => b.CanBeVisible);
        }

        private void GroupsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The sender must be the Groups collection of the tab passed to the constructor, or
            // the cast throws.
            var buttons = (ObservableCollection<ToolbarGroupViewModel>)sender;
            IsVisible = GetIsVisible(buttons);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
