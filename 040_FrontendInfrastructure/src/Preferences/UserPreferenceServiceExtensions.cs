/*
 * Adds typed helpers to IUserPreferenceService. Each reads a raw value with GetPreference or
 * GetUserPreference and turns null or DBNull into the caller's default. It then converts the value
 * to a string, a bool through DBUtil.ToBool, or a generic type through Utils.ConvertTo.
 */
namespace Frontend.Infrastructure.Preferences {
    using global::Infrastructure;
    using global::Infrastructure.Data;
    using global::Infrastructure.Extensions;
    using System;

    public static class UserPreferenceServiceExtensions {
        public static string GetPreferenceValue(this IUserPreferenceService service, string key) {
            // The default is an empty string when none is given.
            return GetPreferenceValue(service, key, String.Empty);
        }

        public static string GetPreferenceValue(this IUserPreferenceService service, string key, string defaultValue) {
            service.ThrowIfNull("service");
            return service.GetPreference(key, defaultValue).ToString();
        }

        public static string GetUserPreferenceValue(this IUserPreferenceService service, string key, string defaultValue) {
            service.ThrowIfNull("service");
            return service.GetUserPreference(key, defaultValue).ToString();
        }

        public static bool GetUserPreferenceBool(this IUserPreferenceService service, string key, bool defaultValue) {
            service.ThrowIfNull("service");
            object value = service.GetUserPreference(key, defaultValue);
            // Both null and DBNull mean there is no stored value. In that case the caller's
            // default is returned without any conversion.
            if (value == null ||
                    value is DBNull) {
                return defaultValue;
            }
            return DBUtil.ToBool(value);
        }

        public static bool GetPreferenceBool(this IUserPreferenceService service, string key, bool defaultValue) {
            service.ThrowIfNull("service");
            object value = service.GetPreference(key, defaultValue);
            if (value == null ||
                    value is DBNull) {
                return defaultValue;
            }
            return DBUtil.ToBool(value);
        }

        public static bool? GetPreferenceNullableBool(this IUserPreferenceService service, string key, bool? defaultValue) {
            service.ThrowIfNull("service");
            // A null bool? default boxes to null. If the service hands that back, the method
            // returns null.
            object value = service.GetPreference(key, defaultValue);
            if (value == null ||
                    value is DBNull) {
                return defaultValue;
            }
            return DBUtil.ToBool(value);
        }

        public static TValue GetPreference<TValue>(this IUserPreferenceService service, string key) {
            service.ThrowIfNull("service");
            return GetPreference(service, key, default(TValue));
        }

        public static TValue GetPreference<TValue>(this IUserPreferenceService service, string key, TValue defaultValue) {
            service.ThrowIfNull("service");
            object value = service.GetPreference(key, defaultValue);
            // DBNull.Value is a singleton, so comparing references finds database nulls.
            if (value == null || value == DBNull.Value) {
                return defaultValue;
            }
            // When TValue is bool and the stored value is a string, DBUtil.ToBool converts it
            // first, and only then does ConvertTo run.
            if (typeof(TValue) == typeof(Boolean) &&
                value is String) {
                value = DBUtil.ToBool(value);
            }
            return Utils.ConvertTo<TValue>(value);
        }

        public static int GetMaxListColumns(this IUserPreferenceService userPreferenceService) {
            userPreferenceService.ThrowIfNull("userPreferenceService");
            // If the "max-columns" preference is missing or null, the result is 300.
            return userPreferenceService.GetPreference<int>("max-columns", 300);
        }
    }
}
