/*
 * Shows a command only when the user passed at construction has IsAdmin set. The flag is read
 * once, and this class fires no VisibilityRuleChanged afterwards.
 */
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Domain;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace SYVARO.VisibilityRules
{
    public class HideIfNotAdminUserRule : IVisibilityRule
    {
        public HideIfNotAdminUserRule(IUser user)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            IsVisible = user.IsAdmin;
        }

        public bool IsVisible { get; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
