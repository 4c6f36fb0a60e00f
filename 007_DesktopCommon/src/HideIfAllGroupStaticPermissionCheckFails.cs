/*
 * Keeps a toolbar tab's visibility in step with its groups: the tab stays visible while any group
 * reports CanBeVisible. The state is computed once in the constructor and again on every change to
 * the group collection. After each change, Visible or Collapsed is fired.
 */
using Desktop.Common.Toolbar.Controls;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Desktop.Common
{
    /// <summary>
    /// Visibility rule that returns hide if all groups return hide
    /// </summary>
    public class HideIfAllGroupStaticPermissionCheckFails : IVisibilityRule
    {
        public HideIfAllGroupStaticPermissionCheckFails(ToolbarTabViewModel tab)
        {
            tab.Groups.CollectionChanged += GroupsOnCollectionChanged;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            IsVisible = GetIsVisible(tab.Groups);
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private static bool GetIsVisible(ObservableCollection<IToolbarGroupViewModel> collection)
        {
            // An empty group collection yields false, so a tab whose groups are all removed
            // collapses.
            return collection.Any(b => b.CanBeVisible);
        }

        private void GroupsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The sender is cast back to the group collection, because this is the only collection
            // this handler is attached to.
            ObservableCollection<IToolbarGroupViewModel> buttons = (ObservableCollection<IToolbarGroupViewModel>)sender;
            IsVisible = GetIsVisible(buttons);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
