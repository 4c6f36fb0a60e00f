using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Extensions {
    public static class ListExtensions {
        /// <summary>
        /// Casts a non-generic IList to a generic list
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<T> Cast<T>(this IList source) {
            // OfType drops nulls and items that are not T, so the result can be shorter than the
            // source.
            return new List<T>(source.OfType<T>());
        }

        /// <summary>
        /// Returns the index of the item matching the condition in the extension parameter
        /// </summary>
        /// <example>list.IndexOf(item => item.Text == "List Item Text")</example>
        /// <typeparam name="T">Type of item (inferred)</typeparam>
        /// <param name="list">This list</param>
        /// <param name="comparison">Condition to match with the item</param>
        /// <returns>Index of the list item matching the item in the condition, or -1 if no item matches</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> comparison) {
            for (var i = 0; i < list.Count; i++) {
                // comparison runs in index order and stops at the first match.
                if (comparison(list[i])) {
                    return i;
                }
            }

            return -1;
        }
    }
}
