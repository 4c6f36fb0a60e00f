/*
 * Keeps a toolbar group's visibility in step with its buttons: the group stays visible while at
 * least one button reports CanBeVisible. The constructor computes the initial state. Each change
 * to the button collection recomputes that state and fires Visible or Collapsed to subscribers.
 */
using Desktop.Common.Toolbar.Controls;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Desktop.Common
{
    /// <summary>
    /// Visibility rule that returns hide if all buttons return hide
    /// </summary>
    public class HideIfAllButtonStaticPermissionChecksFail : IVisibilityRule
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
            // Any returns false for an empty collection, so a group with no buttons counts as
            // hidden. For example, three buttons with only one able to be visible still yields
            // true.
            return buttons.Any(b => b.CanBeVisible);
        }

        private void ButtonsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The sender is cast back to the button collection, because this is the only
            // collection the handler is attached to.
            ObservableCollection<ToolbarButtonViewModel> buttons = (ObservableCollection<ToolbarButtonViewModel>)sender;
            IsVisible = GetIsVisible(buttons);
            VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }
    }
}
