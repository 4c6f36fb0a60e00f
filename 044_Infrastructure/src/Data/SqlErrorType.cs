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
        Config,
        // Names the plug-in's command handlers read: a cancel is an error deliberately not
        // reported, an unreachable database a connection error, a raised exception of the
        // database's own logic a custom error, a violated constraint a handled error.
        UserCanceled = Ignored,
        DbUnavailable = ConnectionError,
        LogicalError = CustomError,
        ConstraintAssertion = HandledError
    }
}
