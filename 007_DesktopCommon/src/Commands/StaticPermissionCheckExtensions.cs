/*
 * Lets a single permission check be returned where a sequence of checks is expected, by wrapping
 * it in a new one-element list.
 */
using System.Collections.Generic;

namespace Desktop.Common.Commands
{
    public static class StaticPermissionCheckExtensions
    {
        public static IEnumerable<IStaticPermissionCheck> InNewList(this IStaticPermissionCheck staticPermissionCheck)
        {
            return new List<IStaticPermissionCheck>{staticPermissionCheck};
        }
    }
}
