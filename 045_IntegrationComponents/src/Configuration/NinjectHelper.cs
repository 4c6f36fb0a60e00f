/*
 * Provides a debug-only guard that throws when a generic type argument is not an interface.
 */
using System;
using System.Diagnostics;

namespace Integration.Components.Configuration
{
    public static class NinjectHelper
    {
        /// <summary>
        /// Calls to this method are removed from builds without the DEBUG symbol, so release builds
        /// never throw here.
        /// </summary>
        [Conditional("DEBUG")]
        public static void DebugThrowIfGenericTypeParameterIsNotInterface<TNativeObject>()
        {
            if (!typeof (TNativeObject).IsInterface)
            {
                throw new NotSupportedException("We should always resolve these classes using interfaces as generic type parameters.");
            }
        }
    }
}
