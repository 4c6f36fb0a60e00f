namespace Domain
{
    /// <summary>
    /// General information about the user.
    /// </summary>
    public interface IUserInfo : IUserIdentity
    {
        /// <summary>
        /// Name parts for display; FullName is read separately from FirstName and LastName.
        /// </summary>
        string FirstName { get; }
        string FullName { get; }
        string LastName { get; }
    }
}
