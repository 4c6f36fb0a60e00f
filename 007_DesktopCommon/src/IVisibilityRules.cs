/*
 * A collection of visibility rules that exposes a Visibility value, a weak change event, the rule
 * count, and methods to add and remove rules.
 */
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    public interface IVisibilityRules
    {
        ObjectVisibility Visibility { get; }
        WeakEvent<ObjectVisibility> VisibilityChanged { get; set; }
        int Count { get; }

        void Add(IVisibilityRule rule);
        void Remove(IVisibilityRule rule);
    }
}
