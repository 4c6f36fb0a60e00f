/*
 * Sets visibility once from user.SystemRights cast to int: values of 3 or less show the command
 * and 4 or more hide it. Nothing is subscribed, so it stays fixed.
 */
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Domain;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace SYVARO.VisibilityRules
{
    public class HideIfNoSystemReadRightsRule : IVisibilityRule
    {
        public HideIfNoSystemReadRightsRule(IUser user)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            IsVisible = (int)user.SystemRights <= 3;
        }

        public bool IsVisible { get; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
