using System.Collections.Generic;
using System.Linq;
namespace Infrastructure.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>True when the value equals one of the given values.</summary>
        public static bool IsIn<T>(this T value, IEnumerable<T> values) => values.Contains(value);

        /// <summary>True when the value equals one of the values listed (010's status checks).</summary>
        public static bool In<T>(this T value, params T[] values) => value.IsIn(values);

        /// <summary>The object as a T, or null when it is no T.</summary>
        public static T AsType<T>(this object value) where T : class => value as T;
    }
}
