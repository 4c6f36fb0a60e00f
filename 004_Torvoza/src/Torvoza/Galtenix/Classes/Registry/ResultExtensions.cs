/*
 * Unwraps a Result, passing its error text to handleException to produce a fallback value when it
 * holds none.
 */
namespace Torvoza.Galtenix.Classes.Registry
{
    using System;
    using Infrastructure.Syntax;

    public static class ResultExtensions
    {
        public static T OnFailure<T>(this Result<T> target, Func<string, T> handleException)
        {
            return target.HasValue ? target.Value : handleException(target.Exception);
        }
    }
}
