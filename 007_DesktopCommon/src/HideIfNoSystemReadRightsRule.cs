using Domain;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    /// <summary>
    /// Visible while the user's system rights rank below NoAccess; evaluated once and never
    /// updated.
    /// </summary>
    public class HideIfNoSystemReadRightsRule : IVisibilityRule
    {
        public HideIfNoSystemReadRightsRule(IUserPermission user)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            // Relies on the PermissionLevel ordering, where values below NoAccess grant some
            // access.
            IsVisible = user.SystemRights < PermissionLevel.NoAccess;
        }

        public bool IsVisible { get; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
