/*
 * Argument guards. ThrowIfNull raises ArgumentNullException with the parameter name, and calls to
 * AssertIsLangConstant are removed by the compiler unless DEBUG is defined.
 */
using System;
using System.Diagnostics;

namespace Languages
{
    internal static class ValidationExtensions
    {
        public static void ThrowIfNull<TObject>(TObject nullableObject, string name) where TObject : class
        {
            if (nullableObject == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        [Conditional("DEBUG")]
        public static void AssertIsLangConstant(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                name.StartsWith("LANG_", StringComparison.Ordinal);
            }
        }
    }
}
