/*
 * Calls generic methods with type arguments chosen at runtime. The caller writes a lambda that
 * calls or refers to the method with placeholder type arguments. The code pulls the MethodInfo out
 * of the expression tree, takes its generic definition, and closes it over the requested types.
 * Each call argument is evaluated by compiling it into its own lambda, and the resulting method is
 * invoked by reflection on the given target.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Infrastructure.Extensions;

namespace Infrastructure
{
    public static class MethodCalls
    {
        public static TOut CallGenericMethod<TOut, T>(this T target,
            Expression<Func<T, Func<TOut>>> method,
            params Type[] genericArguments)
        {
            // The swapped type parameter order matches the private overload's signature. No
            // parameters are passed, so the target method must take none.
            return CallGenericMethod<T, TOut>(target, method, new object[0], genericArguments);
        }

        public static void CallGeneric<TThis>(TThis thisType, Type type, Expression<Action<TThis>> expr)
        {
            // GetMethod throws an ArgumentException if the body is not a call.
            // GetGenericMethodDefinition throws if the called method is not generic.
            // MakeGenericMethod needs exactly one type parameter here.
            MethodInfo methodInfo = GetMethod(expr).MakeGenericMethod(type);
            // Arguments are evaluated now, before invocation. They must not refer to the lambda's
            // own parameter, because compiling an unbound parameter fails.
            object[] param = GetGenericCallArguments(expr);

            try
            {
                methodInfo.Invoke(thisType, param);
            }
            catch (TargetInvocationException)
            {
                // Rethrowing keeps the TargetInvocationException wrapper, so callers see the
                // method's own exception as its InnerException.
                throw;
            }
        }

        public static TResult CallGeneric<TThis, TResult>(TThis thisType, Type type, Expression<Func<TThis, TResult>> expr)
        {
            MethodInfo methodInfo = GetMethod(expr).MakeGenericMethod(type);
            object[] param = GetGenericCallArguments(expr);

            // If the method returns null and TResult is a non-nullable value type, this cast
            // throws.
            return (TResult)methodInfo.Invoke(thisType, param);
        }

        private static TOut CallGenericMethod<T, TOut>(
            this T target,
            Expression method,
            object[] parameters,
            Type[] genericArguments)
        {
            // Expects a method group converted to Func<TOut>. The tree holds that as a conversion
            // of a delegate-creating call whose object is a constant MethodInfo. Any other shape
            // fails here with a NullReferenceException.
            var methodInfo = ((((method as LambdaExpression).Body as UnaryExpression)
                .Operand as MethodCallExpression).Object as ConstantExpression).Value as MethodInfo;
            return (TOut)methodInfo.GetGenericMethodDefinition().MakeGenericMethod(genericArguments)
                .Invoke(target, parameters);
        }

        private static object[] GetGenericCallArguments(Expression expr)
        {
            // If the body is not a method call, this returns null, which Invoke treats as no
            // arguments.
            var methodCallExpr = ((LambdaExpression)expr).Body as MethodCallExpression;
            object[] param = null;
            if (methodCallExpr != null)
            {
                var paramList = new List<object>();
                foreach (Expression argument in methodCallExpr.Arguments)
                {
                    object value = ReduceToConstantValue(argument);
                    paramList.Add(value);
                }

                param = paramList.ToArray();
            }

            return param;
        }

        private static object ReduceToConstantValue(Expression expr)
        {
            while (expr.CanReduce)
                expr = expr.Reduce();

            // For example, an argument x + 1 with a captured x of 2 compiles and returns a boxed
            // 3.
            Delegate compiled = Expression.Lambda(expr).Compile();
            return compiled.DynamicInvoke(new object[0]);
        }

        private static MethodInfo GetMethod<T>(Expression<Action<T>> expr)
        {
            var mce = expr.Body.AsType<MethodCallExpression>();
            if (mce == null)
                throw new ArgumentException("Expected a method call expression", nameof(expr));

            return mce.Method.GetGenericMethodDefinition();
        }

        private static MethodInfo GetMethod<T, TResult>(Expression<Func<T, TResult>> expr)
        {
            var mce = expr.Body.AsType<MethodCallExpression>();
            if (mce == null)
                throw new ArgumentException("Expected a method call expression", nameof(expr));

            return mce.Method.GetGenericMethodDefinition();
        }
    }
}
