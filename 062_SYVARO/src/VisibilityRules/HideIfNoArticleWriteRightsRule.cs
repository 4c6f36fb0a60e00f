/*
 * Sets visibility once from user.DefaultEquipmentRights: a value of 1 or less shows the command
 * and 2 hides it. Nothing is subscribed, so the value never changes afterwards.
 */
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Domain;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace SYVARO.VisibilityRules
{
    public class HideIfNoArticleWriteRightsRule : IVisibilityRule
    {
        public HideIfNoArticleWriteRightsRule(IUser user)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            IsVisible = user.DefaultEquipmentRights <= 1;
        }

        public bool IsVisible { get; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
