/*
 * Raises PropertyChanged for the property named in a lambda such as () => Name, with the captured
 * object as sender. It does nothing when there are no handlers or the lambda body isn't a member
 * access.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Torvoza.Galtenix.MVVM
{
    public static class PropertyChangedExtensions
    {
        public static void Raise<T>(this PropertyChangedEventHandler handler, Expression<Func<T>> selector)
        {
            if (handler == null) { return; }
            var body = selector.Body as MemberExpression;
            if (body == null) { return; }
            // The cast requires the member to be read from a constant, as with a property of this
            // in the lambda; any other form throws.
            var target = (ConstantExpression)body.Expression;
            handler(target.Value, new PropertyChangedEventArgs(body.Member.Name));
        }
    }
}
