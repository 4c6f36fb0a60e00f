/*
 * Supplies the user name of a SQL user as a string.
 */
namespace Infrastructure.Data
{
    public interface ISqlUser
    {
        string Username { get; }
    }
}
