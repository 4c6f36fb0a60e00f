/*
 * Flattens exception chains into one list and stores typed values in Exception.Data. Each Data key
 * is the exception's runtime type name plus the property, so GetData, SetData and ClearData share
 * keys such as "InvalidOperationException.Retry" only on exceptions of the same concrete type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Extensions
{
    public static class ExceptionExtensions
    {
        public static IEnumerable<Exception> GetAllExceptionsRecursive(this IEnumerable<Exception> exceptions)
        {
            // Order is each listed exception followed by its InnerException chain, so [A(inner
            // B(inner C)), D] yields A, B, C, D; only the single InnerException link is followed.
            var result = new List<Exception>();
            foreach (var e in exceptions)
            {
                result.Add(e);

                Exception innerException = e;
                while (innerException != null)
                {
                    if (innerException.InnerException != null)
                    {
                        result.Add(innerException.InnerException);
                        innerException = innerException.InnerException;
                    }
                    else
                    {
                        innerException = null;
                    }
                }
            }

            return result;
        }

        public static IEnumerable<Exception> GetAllExceptionsRecursive(this Exception exception)
        {
            return new [] {exception}.GetAllExceptionsRecursive();
        }

        public static string JoinExceptionCustomData(this Exception ex)
        {
            // Keys that are not strings are skipped, and the result reads like "Code: 5, Step:
            // load".
            var keys = ex.Data.Keys.OfType<string>();
            return string.Join(", ", keys.Select(key => string.Format("{0}: {1}", key, ex.Data[key])));
        }

        public static TData GetData<TData>(this Exception e, string property)
        {
            var value = e.Data[e.FormatProperty(property)];
            if (value == null)
                return default(TData);

            // A stored value of another type makes this direct cast throw InvalidCastException.
            return (TData)value;
        }

        public static void SetData<TData>(this Exception e, string property, TData value)
        {
            // Default values are removed rather than stored, so SetData(e, "Count", 0) clears the
            // entry and GetData then still returns 0.
            if (ReferenceEquals(value, default(TData)) || value == null)
            {
                e.ClearData(property);
                return;
            }

            e.Data[e.FormatProperty(property)] = value;
        }

        public static void ClearData(this Exception e, string property)
        {
            e.Data.Remove(e.FormatProperty(property));
        }

        static string FormatProperty(this Exception e, string property)
        {
            return e.GetType().Name + "." + property;
        }
    }
}
