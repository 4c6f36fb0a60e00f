/*
 * Visibility rule whose value is read once from the provider's CanBeVisible at construction. This
 * class never fires VisibilityRuleChanged, so later changes on the provider are not reflected.
 */
using Desktop.Common.VisibilityRules;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    public class HideIfDropdownButtonCannotBeVisible: IVisibilityRule
    {
        public HideIfDropdownButtonCannotBeVisible(IMenuItemProvider provider)
        {
            IsVisible = provider.CanBeVisible;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
        }
        public bool IsVisible { get; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
