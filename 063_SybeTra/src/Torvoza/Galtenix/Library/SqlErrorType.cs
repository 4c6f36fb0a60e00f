/*
 * ConnectionError is zero, so an unset SqlErrorType reads as a connection error.
 */
namespace SybeTra.Torvoza.Galtenix.Library
{
    public enum SqlErrorType
    {
        ConnectionError = 0,
        HandledError = 1,
        UnhandledError = 2,
        CustomError = 3,
        TransactionAborted = 4,
        Ignored = 5
    }
}
