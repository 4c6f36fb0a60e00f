using System;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Framework.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// The type itself, then each of its base types up to object.
        /// </summary>
        public static IEnumerable<Type> GetTypeAndAllBaseTypes(this Type type)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                yield return current;
            }
        }

        /// <summary>
        /// Whether one of the type's generic arguments is the given type or derives from it.
        /// </summary>
        public static bool HasGenericTypeArgumentOfType(this Type type, Type argumentType)
        {
            return type.IsGenericType && type.GetGenericArguments().Any(argumentType.IsAssignableFrom);
        }
    }
}
