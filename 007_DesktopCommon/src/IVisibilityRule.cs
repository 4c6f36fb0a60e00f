/*
 * One visibility rule: its current IsVisible state plus a weak event for its changes.
 */
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    public interface IVisibilityRule
    {
        bool IsVisible { get; }
        WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
