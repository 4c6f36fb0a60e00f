namespace Domain
{
    /// <summary>
    /// Provides internal user related data for persistence
    /// </summary>
    public interface IUserDataPersister
    {
        /// <summary>
        /// Change the login password
        /// </summary>
        /// <param name="newPassword">The password</param>
        /// <returns>True, if successfully changed</returns>
        bool ChangePassword(string newPassword);
    }
}
