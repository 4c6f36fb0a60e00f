/*
 * Visibility rule fixed at construction: visible when there is no command, or when the command's
 * static permission checks report HasPermissions.
 */
using Desktop.Common.Commands;
using Desktop.Common.VisibilityRules;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    public class HideIfStaticPermissionCheckFailsRule : IVisibilityRule
    {
        public HideIfStaticPermissionCheckFailsRule(IMidafenCommand midafenCommand)
        {
            // A null command counts as visible, so buttons without a command are shown.
            IsVisible = (midafenCommand == null || midafenCommand.StaticPermissionChecks.HasPermissions);
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
        }

        public bool IsVisible { get; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
