/*
 * Reads typed settings from an IDbPreferenceService and maps a few known keys to domain values.
 * Every typed read goes through the two-argument GetPreference. It fetches the raw database value
 * and falls back to the caller's default when that value is null or DBNull. When a bool is
 * requested, string values are turned into booleans first, and everything else is converted with
 * Utils.ConvertTo. The area, length and volume helpers all take their answer from the single
 * "area-unit" preference.
 */
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Units;

namespace Infrastructure.Preferences
{
    public static class DbPreferenceServiceExtensions
    {
        /// <summary>
        /// Uses default(TValue) as the fallback, so an unset string preference comes back null and
        /// an unset bool comes back false.
        /// </summary>
        public static TValue GetPreference<TValue>(this IDbPreferenceService service, string key)
        {
            service.ThrowIfNull("service");
            return service.GetPreference<TValue>(key, default(TValue));
        }

        public static TValue GetPreference<TValue>(this IDbPreferenceService service, string key, TValue defaultValue)
        {
            service.ThrowIfNull("service");
            var preferenceValueObj = service.GetDatabasePreference(key, defaultValue);
            // A CLR null and a database DBNull both mean the preference has no value, so the
            // caller's default is returned without conversion.
            if (preferenceValueObj == null
                || preferenceValueObj == System.DBNull.Value)
            {
                return defaultValue;
            }
            // String-stored flags pass through DBUtil.ToBool before the general conversion; other
            // target types go straight to Utils.ConvertTo.
            if(typeof(TValue) == typeof(bool)
                && preferenceValueObj is string)
            {
                preferenceValueObj = DBUtil.ToBool(preferenceValueObj);
            }
            return Utils.ConvertTo<TValue>(preferenceValueObj);
        }

        public static string GetDefaultCurrency(this IDbPreferenceService preferenceService)
        {
            preferenceService.ThrowIfNull(nameof(preferenceService));
            var currencySign = preferenceService.GetPreference<string>("default-currency");
            return currencySign;
        }

        public static UnitTypes GetCurrentAreaUnitType(this IDbPreferenceService reference)
        {
            reference.ThrowIfNull(nameof(reference));
            var dbStr = reference.GetPreference<string>("area-unit");
            // Only an exact "SF" selects feet. "SM", null when the preference is unset, and any
            // other text all fall to square meters, so "sf" in lower case gives SquareMeters.
            switch (dbStr)
            {
                case "SF":
                    return UnitTypes.SquareFeet;
                case "SM":
                default:
                    return UnitTypes.SquareMeters;
            }
        }

        public static UnitTypes GetCurrentLengthUnitType(this IDbPreferenceService reference)
        {
            reference.ThrowIfNull(nameof(reference));
            // Reads the same "area-unit" key as the area helper: "SF" gives Feet and every other
            // value gives Meters.
            var dbStr = reference.GetPreference<string>("area-unit");
            switch (dbStr)
            {
                case "SF":
                    return UnitTypes.Feet;
                case "SM":
                default:
                    return UnitTypes.Meters;
            }
        }

        public static UnitTypes GetCurrentVolumeUnitType(this IDbPreferenceService preference)
        {
            preference.ThrowIfNull(nameof(preference));
            var dbStr = preference.GetPreference<string>("area-unit");
            switch (dbStr)
            {
                case "SF":
                    return UnitTypes.CubicFeet;
                case "SM":
                default:
                    return UnitTypes.CubicMeters;
            }
        }

        public static string GetTbdClassificationCode(this IDbPreferenceService preference)
        {
            preference.ThrowIfNull(nameof(preference));
            var tbdClassificationCodePreference = preference.GetPreference<string>("tdb-classification-code");
            return tbdClassificationCodePreference;
        }

        public static string GetDefaultLanguage(this IDbPreferenceService preference)
        {
            preference.ThrowIfNull(nameof(preference));
            // Passes string.Empty as the fallback, so an unset language returns an empty string
            // rather than null.
            var languagePreference = preference.GetPreference<string>("language", string.Empty);
            return languagePreference;
        }
    }
}
