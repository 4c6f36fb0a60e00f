namespace Domain
{
    /// <summary>
    /// Minimal information about the identity of the user
    /// </summary>
    public interface IUserIdentity
    {
        /// <summary>
        /// The name also used as the key for the user data reader lookups.
        /// </summary>
        string UserName { get; }
        string Email { get; }
    }
}
