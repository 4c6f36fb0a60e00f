using Desktop.Common;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Articles.VisibilityRules
{
    /// <summary>
    /// The visibility is computed once in the constructor and never re-evaluated, so rights changes
    /// take effect only for a new instance.
    /// </summary>
    public class HideIfNoArticleWriteRightsRule : IVisibilityRule
    {
        public HideIfNoArticleWriteRightsRule(IUserPermission user)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            // Visible when the equipment rights are Read or lower, and hidden above Read.
            IsVisible = user.DefaultEquipmentRights <= PermissionLevel.Read;
        }

        public bool IsVisible { get; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
