/*
 * Adds list splicing and end-exclusive substrings as extension methods.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix {
    internal static class CompatibilityExtensions {
        /// <summary>
        /// Example: [a,b,c,d].Splice(1, 2, x) leaves [a,x,d] and returns [b,c].
        /// </summary>
        public static List<T> Splice<T>(this List<T> input, int start, int count, params T[] objects) {
            List<T> deletedRange = input.GetRange(start, count);
            input.RemoveRange(start, count);
            input.InsertRange(start, objects);
            return deletedRange;
        }

        public static string JavaSubstring(this string s, int begin, int end) {
            // end is exclusive, so "hello".JavaSubstring(1, 3) is "el".
            return s.Substring(begin, end - begin);
        }
    }
}
