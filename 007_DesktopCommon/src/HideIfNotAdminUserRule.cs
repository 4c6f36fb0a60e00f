/*
 * A visibility rule fixed at construction: visible only when the given user is an admin, and this
 * class never fires its change event afterwards.
 */
using Domain;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    public class HideIfNotAdminUserRule : IVisibilityRule
    {
        public HideIfNotAdminUserRule(IUserPermission user)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            IsVisible = user.IsAdmin;
        }
        
        public bool IsVisible { get; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
