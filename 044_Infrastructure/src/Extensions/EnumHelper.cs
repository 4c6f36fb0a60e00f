/*
 * Maps enum values to other forms: it reads the Name of the DisplayAttribute on an enum member,
 * and turns an int into a TEnum only when Enum.IsDefined finds a declared member with that value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace Infrastructure.Extensions {
    public static class EnumHelper {
        public static string GetEnumDisplayName(this Enum enumType) {
            // The member is looked up by ToString(), so a combined flags value or an undeclared
            // number finds no member and First throws.
            return enumType.GetType().GetMember(enumType.ToString()).First().GetCustomAttribute<DisplayAttribute>().Name;
        }

        public static TEnum SafeEnumCast<TEnum>(int value) where TEnum : Enum {
            var type = typeof(TEnum);
            if (!type.IsEnum || !Enum.IsDefined(type, value))
                ThrowInvalidCastException(value, type);
            // Reached only for defined values, since ThrowInvalidCastException always throws; an
            // enum with only 0 and 1 rejects 2.
            return (TEnum)Enum.ToObject(type, value);
        }

        private static void ThrowInvalidCastException(int value, Type enumType) {
            throw new InvalidCastException(string.Format("{0} is not a valid value of {1}", value, enumType.Name));
        }
    }
}
