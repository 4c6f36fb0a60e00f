/*
 * Pulls the accessed member out of a lambda body. It unwraps one unary node, such as the Convert
 * around a value-type member in an Expression<Func<T, object>>.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace Infrastructure.Extensions {
    public static class ExpressionExtensions {
        public static MemberExpression GetMemberExpression(this Expression expression) {
            var lambdaExpression = expression as LambdaExpression;

            MemberExpression memberExpression;
            // A non-lambda argument leaves lambdaExpression null and throws here; a body that is
            // no member access returns null.
            if (lambdaExpression.Body is UnaryExpression) {
                memberExpression = ((lambdaExpression.Body as UnaryExpression).Operand as MemberExpression);
            }
            else {
                memberExpression = lambdaExpression.Body as MemberExpression;
            }

            return memberExpression;
        }

        public static PropertyInfo GetPropertyInfo(this Expression expression) {
            // A field access yields null, because only properties pass the cast.
            return expression.GetMemberExpression().Member as PropertyInfo;
        }
    }
}
