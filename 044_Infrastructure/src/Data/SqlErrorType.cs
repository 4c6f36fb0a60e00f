namespace Infrastructure.Data
{
    /// <summary>
    /// Category a SQL error is sorted into after handling.
    /// </summary>
    public enum SqlErrorType
    {
        ConnectionError,
        HandledError,
        UnhandledError,
        CustomError,
        TransactionAborted,
        Ignored,
        Transient,
        Authorization,
        Config
    }
}
