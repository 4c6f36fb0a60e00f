/*
 * Raises PropertyChanged from a lambda such as () => this.Name, using the accessed member's name
 * as the property name.
 */
namespace Frontend.WPF.PropertyChanged
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;

    public static class PropertyChangedExtensions
    {
        public static void Raise<T>(this PropertyChangedEventHandler handler, Expression<Func<T>> selector)
        {
            if (handler == null)
            {
                return;
            }

            var memberExpression = selector.Body as MemberExpression;

            // A body that is not a member access, such as a method call, raises nothing.
            if (memberExpression == null)
            {
                return;
            }

            // Sender is null when the member is static or is read through a closure field rather
            // than a constant.
            var sender = (memberExpression.Expression as ConstantExpression)?.Value;
            handler(sender, new PropertyChangedEventArgs(memberExpression.Member.Name));
        }
    }
}
