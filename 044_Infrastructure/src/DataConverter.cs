/*
 * Converts a value to a requested type. Null values, and values whose type already matches, come
 * back as they are. Nullable wrappers and enums are reduced to their underlying types before a
 * conversion is chosen. DateTime targets are handled separately: strings are parsed against fixed
 * formats in invariant culture, and other values go through Convert.ToDateTime. Any other
 * IConvertible value goes through IConvertible.ToType with the current culture, and values that
 * are not IConvertible pass through unchanged.
 */
using System;
using System.Globalization;
using Infrastructure.Extensions;

namespace Infrastructure
{
    public static class DataConverter
    {
        private static readonly string[] DateFormats = { "O", "yyyyMMdd" };

        public static TTarget ToType<TTarget>(object value)
        {
            // If value is null and TTarget is a non-nullable value type, this unboxing cast throws
            // a NullReferenceException.
            return (TTarget)ChangeType(value, typeof(TTarget));
        }

        public static object ChangeType(object value, Type targetType)
        {
            targetType.ThrowIfNull(nameof(targetType));

            if (value == null)
                return value;

            Type sourceType = value.GetType();
            // For example, an int converted to int?, or an enum with an int underlying type
            // converted to int, is returned as the original boxed object without any conversion.
            if (IsSimilarTypes(sourceType, targetType))
                return value;

            Type realType = GetRealType(targetType);

            // Нормализация формата даты, если данные пришли из xml или json
            if (realType == typeof(DateTime))
            {
                if (sourceType == typeof(string))
                {
                    var str = value as string;
                    // An empty string for DateTime? becomes null. For a non-nullable DateTime,
                    // ParseExact throws a FormatException instead.
                    if (IsNullable(targetType) && string.IsNullOrEmpty(str))
                        value = null;
                    else
                        value = DateTime.ParseExact(str, DateFormats, CultureInfo.InvariantCulture,
                            DateTimeStyles.None);
                }
                else
                    value = Convert.ToDateTime(value);
            }
            else
            {
                // Values that are not IConvertible, such as a Guid, skip conversion and are
                // returned unchanged.
                var convertible = value as IConvertible;
                if (convertible != null)
                    value = convertible.ToType(realType, CultureInfo.CurrentCulture);
            }

            return value;
        }

        private static bool IsSimilarTypes(Type sourceType, Type targetType)
        {
            if (sourceType == targetType)
                return true;

            sourceType = GetRealType(sourceType);
            targetType = GetRealType(targetType);

            if (sourceType == targetType)
                return true;

            return false;
        }

        private static Type GetRealType(Type type)
        {
            // Unwraps Nullable first and then the enum. For example, a nullable enum with an int
            // base becomes int.
            type = Nullable.GetUnderlyingType(type) ?? type;

            if (type.IsEnum)
                type = type.GetEnumUnderlyingType();

            return type;
        }

        private static bool IsNullable(Type type)
        {
            // Only Nullable<T> passes this test; reference types always give false.
            if (type.IsValueType && Nullable.GetUnderlyingType(type) != null)
                return true;

            return false;
        }
    }
}
