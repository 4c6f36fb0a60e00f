/*
 * Internal row version states; New is first, so it has the default value 0, followed by Update as
 * 1 and Delete as 2.
 */
namespace Domain.Services.Logs
{
    internal enum RowVersionState
    {
        New,
        Update,
        Delete
    }
}
