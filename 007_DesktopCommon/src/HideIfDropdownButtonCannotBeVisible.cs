using Desktop.Common.Toolbar.Controls;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    /// <summary>
    /// Hides a drop down button if it's item provider's CanExecute is false.
    /// </summary>
    public class HideIfDropdownButtonCannotBeVisible : IVisibilityRule
    {
        public HideIfDropdownButtonCannotBeVisible(IMenuItemProvider provider)
        {
            // A missing provider leaves the button visible; the value is fixed at construction and
            // never re-evaluated.
            IsVisible = provider == null || provider.CanBeVisible;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
        }

        public bool IsVisible { get; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
