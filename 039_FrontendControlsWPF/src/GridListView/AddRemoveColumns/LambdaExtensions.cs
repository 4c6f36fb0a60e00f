/*
 * Reads and writes a property named by a lambda such as x => x.Position, using reflection on the
 * lambda's member expression.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    internal static class LambdaExtensions
    {
        public static void SetPropertyValue<T, TValue>(this T target, Expression<Func<T, TValue>> memberLambda, TValue value)
        {
            // If the body is not a member access, or names a field rather than a property, the
            // method does nothing.
            var memberSelectorExpression = memberLambda.Body as MemberExpression;
            if (memberSelectorExpression != null)
            {
                var property = memberSelectorExpression.Member as PropertyInfo;
                if (property != null)
                {
                    if (property.CanWrite)
                    {
                        property.SetValue(target, value, null);
                    }
                    else
                    {
                        throw new NotSupportedException($"The property {property.Name} is get only");
                    }
                }
            }
        }

        public static TValue GetPropertyValue<T, TValue>(this T target, Expression<Func<T, TValue>> memberLambda)
        {
            var memberSelectorExpression = memberLambda.Body as MemberExpression;
            if (memberSelectorExpression != null)
            {
                var property = memberSelectorExpression.Member as PropertyInfo;
                if (property != null)
                {
                    // GetValue returns object, so the value is cast back to TValue.
                    return (TValue)property.GetValue(target);
                }
            }
            // A lambda that does not name a property gives the type's default, for example 0 for
            // int.
            return default(TValue);
        }
    }
}
