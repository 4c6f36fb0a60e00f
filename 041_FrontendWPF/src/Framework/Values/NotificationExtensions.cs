/*
 * Expression-based helpers for INotifyPropertyChanged. Notify raises PropertyChanged for the
 * property named in a lambda, queued on the client dispatcher. SubscribeToChange runs a handler
 * whenever that named property changes. Both read the member from the lambda body, unwrapping the
 * Convert node that appears when a value-type property is boxed to object.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using Frontend.Infrastructure;

namespace Frontend.WPF.Framework.Values
{
    public static class NotificationExtensions
    {
        public static void Notify(this PropertyChangedEventHandler eventHandler, Expression<Func<object>> expression)
        {
            // Nothing is raised when there are no subscribers or no dispatcher exists.
            if (eventHandler == null || GaltenixClient.Current.Dispatcher == null)
            {
                return;
            }

            var memberSelectorExpression = expression as LambdaExpression;
            // For () => Count where Count is an int, the body is Convert(Count), so its operand is
            // taken. For a reference-typed property, the body is the member access itself.
            MemberExpression memberExpression = memberSelectorExpression.Body is UnaryExpression
                ? (memberSelectorExpression.Body as UnaryExpression).Operand as MemberExpression
                : memberSelectorExpression.Body as MemberExpression;

            // The sender comes from a ConstantExpression, which holds when the lambda reads the
            // property through this, such as () => Name written inside the declaring class.
            var sender = memberExpression.Expression as ConstantExpression;
            var property = memberExpression.Member as PropertyInfo;

            // BeginInvoke queues delivery, so listeners run later on the dispatcher thread rather
            // than before Notify returns.
            GaltenixClient.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                      {
                                                          // Each listener is invoked on its own and its
                                                          // exceptions are swallowed, so one failing
                                                          // subscriber does not stop the others.
                                                          foreach (Delegate listener in eventHandler.GetInvocationList())
                                                          {
                                                              try
                                                              {
                                                                  listener.DynamicInvoke(sender.Value, new PropertyChangedEventArgs(property.Name));
                                                              }
                                                              catch
                                                              {
                                                              }
                                                          }
                                                      }));
        }

        public static void SubscribeToChange<T>(this T objectThatNotifies, Expression<Func<object>> expression,
                                                PropertyChangedHandler<T> handler) where T : INotifyPropertyChanged
        {
            // The expression is parsed again on every PropertyChanged event, and this subscription
            // is never removed.
            objectThatNotifies.PropertyChanged += (s, e) =>
                                                      {
                                                          var memberSelectorExpression = expression as LambdaExpression;
                                                          MemberExpression memberExpression = memberSelectorExpression.Body is UnaryExpression
                                                                                                  ? (memberSelectorExpression.Body as UnaryExpression).Operand as
                                                                                                    MemberExpression
                                                                                                  : memberSelectorExpression.Body as MemberExpression;

                                                          var property = memberExpression.Member as PropertyInfo;

                                                          // The ordinal comparison needs an exact,
                                                          // case-sensitive match. An event with a null or
                                                          // empty name, which signals that all properties
                                                          // changed, does not trigger the handler.
                                                          if (string.Equals(e.PropertyName, property.Name, StringComparison.Ordinal))
                                                          {
                                                              handler(objectThatNotifies);
                                                          }
                                                      };
        }
    }
}
