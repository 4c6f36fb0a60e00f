namespace Torvoza.Galtenix.Library {
    /// <summary>
    /// Kind of database connection in use; NONE means no connection.
    /// </summary>
    public enum EDMConnectionType : int {
        NONE = 0,
        LOCALDB = 1,
        MODELSTORE = 2,
        MODELSERVER = 3,
    }
    public interface IEdmExceptionHandler {
        void OnEdmConnectionDown(string cErrorDescription);
    }
}
