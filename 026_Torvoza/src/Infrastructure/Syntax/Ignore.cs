using System;

namespace Infrastructure.Syntax
{
    /// <summary>
    /// Runs a host call that may throw TException and turns that exception into Nothing (after
    /// telling the optional handler); any other exception passes. A null result is Nothing too.
    /// Only the Revit plug-in uses it (room lookups of family instances by phase).
    /// </summary>
    public static class Ignore<TException> where TException : Exception
    {
        public static Maybe<T> Get<T>(Func<T> get, Action<TException> onIgnored = null)
        {
            try
            {
                T value = get();
                return value == null ? Maybe<T>.Nothing : Maybe.AThing(value);
            }
            catch (TException exception)
            {
                onIgnored?.Invoke(exception);
                return Maybe<T>.Nothing;
            }
        }

        /// <summary>
        /// For a call that already answers with a Maybe: the result is that Maybe itself.
        /// </summary>
        public static Maybe<T> Get<T>(Func<Maybe<T>> get, Action<TException> onIgnored = null)
        {
            try
            {
                return get();
            }
            catch (TException exception)
            {
                onIgnored?.Invoke(exception);
                return Maybe<T>.Nothing;
            }
        }
    }
}
