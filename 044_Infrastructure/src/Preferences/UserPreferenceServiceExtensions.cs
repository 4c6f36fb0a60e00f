namespace Infrastructure.Preferences;

using System;
using Data;
using Extensions;

public static class UserPreferenceServiceExtensions
{
  public static string GetPreferenceValue(this IUserPreferenceService service, string key)
  {
    // An empty string is the fallback, so callers cannot tell a missing key from an empty value.
    return GetPreferenceValue(service, key, string.Empty);
  }

  public static string GetPreferenceValue(this IUserPreferenceService service, string key, string defaultValue)
  {
    service.ThrowIfNull(nameof(service));

    // ToString is called on the result, so a null return from GetPreference would throw here.
    return service.GetPreference(key, defaultValue).ToString();
  }

  /// <summary>
  ///   The database-wide value of a preference (empty when none is stored): from the database
  ///   preferences where the service holds them, else through its own fallback chain.
  /// </summary>
  public static string GetDatabasePreferenceValue(this IUserPreferenceService service, string key)
  {
    service.ThrowIfNull(nameof(service));

    var value = service is IDbPreferenceService database
      ? database.GetDatabasePreference(key, string.Empty)
      : service.GetPreference(key, string.Empty);
    return value == null || value is DBNull ? string.Empty : value.ToString();
  }

  /// <summary>
  ///   Get the value of a user specific preference (dim_User_Role_Component_Preference_vw)
  /// </summary>
  /// <param name="service">The service.</param>
  /// <param name="key">The preferences key.</param>
  /// <param name="defaultValue">The default value.</param>
  /// <returns>Returns the preferences value, or <paramref name="defaultValue" /> if not found.</returns>
  public static string GetUserPreferenceValue(this IUserPreferenceService service, string key, string defaultValue)
  {
    service.ThrowIfNull(nameof(service));

    return service.GetUserPreference(key, defaultValue).ToString();
  }

  /// <summary>
  ///   Get the value of a user specific preference (dim_User_Role_Component_Preference_vw)
  /// </summary>
  /// <param name="service">The service.</param>
  /// <param name="key">The pref key.</param>
  /// <param name="defaultValue">The default value.</param>
  /// <returns>Returns the boolean version of the preferences value, or <paramref name="defaultValue" /> if not found.</returns>
  public static bool GetUserPreferenceBool(this IUserPreferenceService service, string key, bool defaultValue)
  {
    service.ThrowIfNull(nameof(service));

    // The bool default is passed through, so the service may hand back that same value, which
    // ToBool then converts.
    var prefValue = service.GetUserPreference(key, defaultValue);

    // Both null and DBNull count as missing, so a database null never reaches the conversion.
    if (prefValue == null || prefValue is DBNull) return defaultValue;

    return DBUtil.ToBool(prefValue);
  }

  /// <summary>
  ///   Get the boolean value of a component preference (dim_Component_Preference_vw)
  /// </summary>
  /// <param name="service">The service.</param>
  /// <param name="key">The preferences key.</param>
  /// <param name="defaultValue">The default value.</param>
  /// <returns>Returns the boolean version of the preferences value, or <paramref name="defaultValue" /> if not found.</returns>
  public static bool GetPreferenceBool(this IUserPreferenceService service, string key, bool defaultValue)
  {
    service.ThrowIfNull(nameof(service));

    var prefValue = service.GetPreference(key, defaultValue);

    if (prefValue == null || prefValue is DBNull) return defaultValue;

    return DBUtil.ToBool(prefValue);
  }

  /// <summary>
  ///   Get the boolean value of a component preference (dim_Component_Preference_vw),
  ///   that can be null.
  /// </summary>
  /// <param name="service">The service.</param>
  /// <param name="key">The preferences key.</param>
  /// <param name="defaultValue">The default value.</param>
  /// <returns>Returns the boolean version of the preferences value, or <paramref name="defaultValue" /> if not found.</returns>
  public static bool? GetPreferenceNullableBool(this IUserPreferenceService service, string key,
    bool? defaultValue)
  {
    service.ThrowIfNull(nameof(service));

    var prefValue = service.GetPreference(key, defaultValue);

    // A stored database null yields defaultValue, not null, unless defaultValue itself is null.
    if (prefValue == null || prefValue is DBNull) return defaultValue;

    return DBUtil.ToBool(prefValue);
  }

  public static TValue GetPreference<TValue>(this IUserPreferenceService service, string key)
  {
    service.ThrowIfNull(nameof(service));

    // For value types the fallback is default(TValue), so GetPreference<int> returns 0 and
    // GetPreference<bool> false when the key is absent.
    return service.GetPreference<TValue>(key, default(TValue));
  }

  /// <summary>
  ///    Get the value of a component preference (dim_Component_Preference_vw)
  /// </summary>
  /// <typeparam name="TValue">The type of the value.</typeparam>
  /// <param name="service">The service.</param>
  /// <param name="key">The preferences key.</param>
  /// <param name="defaultValue">The default value.</param>
  /// <returns>Returns the value of the preference.</returns>
  public static TValue GetPreference<TValue>(this IUserPreferenceService service, string key, TValue defaultValue)
  {
    service.ThrowIfNull(nameof(service));

    var prefValue = service.GetPreference(key, defaultValue);

    // Compares against the single DBNull.Value instance, which behaves the same as the is DBNull
    // checks above.
    if (prefValue == null || prefValue == DBNull.Value) return defaultValue;

    // Strings go through ToBool first so bool preferences use the same text rules as the Bool
    // helpers rather than the generic conversion.
    if (typeof(TValue) == typeof(bool) && prefValue is string) prefValue = DBUtil.ToBool(prefValue);

    return Utils.ConvertTo<TValue>(prefValue);
  }

  /// <summary>
  ///  Gets the max number of columns a report can have.
  /// </summary>
  /// <param name="userPreferenceService">The user preference service.</param>
  /// <returns></returns>
  public static int GetMaxListColumns(this IUserPreferenceService userPreferenceService)
  {
    userPreferenceService.ThrowIfNull(nameof(userPreferenceService));

    // With no stored value, the column limit is 300.
    return userPreferenceService.GetPreference<int>("max-columns", 300);
  }
}
