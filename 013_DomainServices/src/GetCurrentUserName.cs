namespace Domain.Services
{
    /// <summary>
    /// Gives the name of the user logged in now; read each time it is needed.
    /// </summary>
    public delegate string GetCurrentUserName();
}
