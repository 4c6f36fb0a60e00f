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

        /// <summary>Stores a preference of the user (all projects) in the named sub-folder of the user's preferences.</summary>
        void SetUserPreferenceValue(string subRegFolder, string key, object value);

        /// <summary>Removes a stored preference of the user; a value not stored is ignored.</summary>
        void DeleteUserProjectPreference(string keyName);

        /// <summary>Stores a preference of the user for the current project.</summary>
        void SetUserProjectPreferenceValue(string key, object value);
    }

    public interface IRoomNameEditPreferences
    {
        bool RoomNameListIsEditable { get; }

        bool RoomNameDescriptionListIsEditable { get; }
    }
}
