/*
 * Bind returns an action that runs precursor and then continuation; a precursor that throws skips
 * the continuation.
 */
using System;

namespace Infrastructure.Extensions
{
    public static class FunctionalExtensions
    {
        public static Action Bind(this Action precursor, Action continuation)
        {
            return () =>
            {
                precursor();
                continuation();
            };
        }
    }
}
