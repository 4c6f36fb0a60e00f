/*
 * Turns a property-access lambda into its PropertyInfo, rejecting methods, fields and properties
 * from unrelated types.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Infrastructure.ORM.Attribute
{
    public static class ReflectionHelper
    {
        public static PropertyInfo GetPropertyInfo<TSource, TProperty>(Expression<Func<TSource, TProperty>> propertyLambda)
        {
            Type type = typeof(TSource);

            MemberExpression member = propertyLambda.Body as MemberExpression;
            // A UnaryExpression body covers conversions such as x => (object)x.Count, where the
            // member access sits inside the operand.
            UnaryExpression memberUn = propertyLambda.Body as UnaryExpression;

            if ((member == null) && (memberUn == null))
            {
                throw new ArgumentException(string.Format("Expression '{0}' refers to a method, not a property.", propertyLambda), "propertyLambda");
            }

            var memberReference = member != null ? member.Member as PropertyInfo : (memberUn.Operand as MemberExpression).Member as PropertyInfo;

            if (memberReference == null)
            {
                throw new ArgumentException(string.Format("Expression '{0}' refers to a field, not a property.", propertyLambda), "propertyLambda");
            }

            // TSource must be the property's ReflectedType or derive from it; otherwise an
            // ArgumentException is thrown.
            if (type != memberReference.ReflectedType && !type.IsSubclassOf(memberReference.ReflectedType))
            {
                throw new ArgumentException(string.Format("Expression '{0}' refers to a property that is not from type {1}.", propertyLambda, type), "propertyLambda");
            }

            return memberReference;
        }
    }
}
