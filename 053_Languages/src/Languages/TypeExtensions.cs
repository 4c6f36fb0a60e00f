/*
 * Decides whether a format argument's type may be passed through unchanged instead of being turned
 * into text. A type qualifies if it is primitive or an enum, is one of the listed types, passes
 * the type-code check, or is a nullable wrapper of any such type.
 */
using System;
using System.Linq;

namespace Languages
{
    internal static class TypeExtensions
    {
        /// <summary>
        /// typeof(Enum) matches only the abstract Enum type itself; concrete enums are caught by
        /// IsEnum.
        /// </summary>
        private static readonly Type[] KnownSimpleTypes = new []
        {
            typeof(Enum), typeof(string), typeof(decimal), typeof(DateTime),
            typeof(DateTimeOffset), typeof(TimeSpan), typeof(Guid)
        };

        internal static bool IsSimpleType(this Type type) =>
            type.IsPrimitive ||
            type.IsEnum ||
            KnownSimpleTypes.Contains(type) ||
            HasNonObjectTypeCode(type) ||
            IsNullableSimpleType(type);

        private static bool HasNonObjectTypeCode(Type type) =>
            Convert.GetTypeCode(type) != TypeCode.Object;

        private static bool IsNullableSimpleType(Type type)
        {
            var innerType = Nullable.GetUnderlyingType(type);
            // Nullable<T> is unwrapped before the check; for example, int? gives int, which is
            // primitive.
            return innerType != null && innerType.IsSimpleType();
        }
    }
}
