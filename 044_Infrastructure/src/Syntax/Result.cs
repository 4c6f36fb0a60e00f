/*
 * Result<T> carries either a value or an error description string. Because the constructor is
 * private, instances come only from OK and Error. The value sits in a delegate that throws by
 * default, so reading Value on an error result throws InvalidOperationException. The static Result
 * class adds null-checking shortcuts, and the extensions supply fallbacks for the error case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Infrastructure.Syntax
{
    public static class Result
    {
        [NotNull]
        public static Result<T> OK<T>(T value)
        {
            return Result<T>.OK(value);
        }


        /// <summary>
        /// A null value gives an error with the given message; the overload below uses an empty
        /// message.
        /// </summary>
        [ContractAnnotation("value:null=>halt"), NotNull]
        public static Result<T> OKIfNotNull<T>(T value, string error)
            where T : class
        {
            return value == null 
                ? Result<T>.Error(error) 
                : OK(value);
        }

        [ContractAnnotation("value:null=>halt"), NotNull]
        public static Result<T> OKIfNotNull<T>(T value)
            where T : class
        {
            return value == null
                ? Result<T>.Error(string.Empty)
                : OK(value);
        }

    }

    public class Result<T>
    {
        [NotNull] private Func<T> getValue = () => { throw new InvalidOperationException("The Value is not set."); };

        private Result()
        {
        }

        public T Value => getValue();
        public bool HasValue { get; private set; }
        /// <summary>
        /// Holds the text passed to Error, not an exception object, and it is null on OK results.
        /// </summary>
        public string Exception { get; private set; }

        [NotNull]
        public static Result<T> OK(T value)
        {
            return new Result<T> { HasValue = true, getValue = () => value } ;
        }

        [NotNull]
        public static Result<T> Error(string errorDescription)
        {
            return new Result<T> { HasValue = false, Exception = errorDescription };
        }
    }

    public static class ResultExtensions
    {
        public static T IfNotOK<T>([NotNull] this Result<T> result, [NotNull] Func<string, T> onError)
        {
            if (result.HasValue == false)
                return onError(result.Exception);
            return result.Value;
        }

        /// <summary>
        /// onError is called without the error text, so the replacement result cannot see why the
        /// first one failed.
        /// </summary>
        [NotNull]
        public static Result<T> Or<T>([NotNull] this Result<T> result, [NotNull] Func<Result<T>> onError)
        {
            if (result.HasValue == false)
                return onError();
            return result;
        }

        public static T ValueOrDefault<T>([NotNull] this Result<T> result)
        {
            if (result.HasValue == false)
                return default;
            return result.Value;
        }

        /// <summary>
        /// For a sequence result, an error yields an empty sequence instead of null.
        /// </summary>
        [NotNull]
        public static IEnumerable<T> ValueOrDefault<T>([NotNull] this Result<IEnumerable<T>> result)
        {
            if (result.HasValue == false)
                return Enumerable.Empty<T>();
            return result.Value;
        }
    }
}
