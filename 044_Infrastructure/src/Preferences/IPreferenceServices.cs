namespace Infrastructure.Preferences
{
    /// <summary>
    /// Preferences stored in the database for all users.
    /// </summary>
    public interface IDbPreferenceService
    {
        /// <summary>The stored value, or defaultValue when none is stored.</summary>
        object GetDatabasePreference(string key, object defaultValue);
    }

    /// <summary>
    /// Preferences of the user, falling back to the database ones.
    /// </summary>
    public interface IUserPreferenceService
    {
        /// <summary>The first value found among the user's project, user and database preferences, else defaultValue.</summary>
        object GetPreference(string key, object defaultValue);

        object GetUserPreference(string key, object defaultValue);

        /// <summary>Stores a preference of the user (all projects).</summary>
        void SetUserPreferenceValue(string key, object value);

        /// <summary>Stores a preference of the user for the current project.</summary>
        void SetUserProjectPreferenceValue(string key, object value);
    }

    public interface IRoomNameEditPreferences
    {
        bool RoomNameListIsEditable { get; }

        bool RoomNameDescriptionListIsEditable { get; }
    }
}
