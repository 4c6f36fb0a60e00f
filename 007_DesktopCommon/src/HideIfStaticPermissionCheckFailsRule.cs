/*
 * Visibility rule decided once at construction, from the static permission checks of a command or
 * from a single check. The value never changes afterwards, and this class never fires its change
 * event.
 */
using Desktop.Common.Commands;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    public class HideIfStaticPermissionCheckFailsRule : IVisibilityRule
    {
        public HideIfStaticPermissionCheckFailsRule(IDesktopCommand desktopCommand)
        {
            // A null command means there is no check to apply, so the rule stays visible.
            IsVisible = desktopCommand == null || desktopCommand.StaticPermissionChecks.HasPermissions;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
        }

        /// <summary>
        /// The same for a command of the Midafen module.
        /// </summary>
        public HideIfStaticPermissionCheckFailsRule(IMidafenCommand midafenCommand)
        {
            IsVisible = midafenCommand == null || midafenCommand.StaticPermissionChecks.HasPermissions;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
        }

        public HideIfStaticPermissionCheckFailsRule(IStaticPermissionCheck staticPermissionCheck)
        {
            // Here the check must not be null, because it is dereferenced directly.
            IsVisible = staticPermissionCheck.HasPermission;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
        }

        public bool IsVisible { get; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
