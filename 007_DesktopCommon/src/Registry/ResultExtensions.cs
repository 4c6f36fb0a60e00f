/*
 * Unwraps a Result, or on failure hands its error message to the handler and returns what that
 * gives.
 */
using System;
using Infrastructure.Syntax;

namespace Desktop.Common.Registry
{
    public static class ResultExtensions
    {
        public static T OnFailure<T>(this Result<T> target, Func<string, T> handleException)
        {
            return !target.HasValue ? handleException(target.Exception) : target.Value;
        }
    }
}
