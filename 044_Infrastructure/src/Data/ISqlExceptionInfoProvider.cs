/*
 * Exposes the message, base message, detail and code texts of an error.
 */
namespace Infrastructure.Data
{
    public interface ISqlExceptionInfoProvider
    {
        string Message { get; }

        string BaseMessage { get; }

        string Detail { get; }

        string Code { get; }

        string ToString();
    }
}
