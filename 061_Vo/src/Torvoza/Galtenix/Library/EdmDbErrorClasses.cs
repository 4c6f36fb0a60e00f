namespace Torvoza.Galtenix.Library {
    /// <summary>
    /// Kind of database connection in use; NONE means no connection.
    /// </summary>
    public enum EDMConnectionType : int {
        NONE = 0,
        LOCALDB = 1,
        MODELSTORE = 2,
        MODELSERVER = 3,
        // The same kinds under the names 005's EDMConnectionManager/EDMTempConnectionManager give them.
        None = NONE,
        EDMLocal = LOCALDB,
        LocalDatabase = LOCALDB,
        EDMModelStore = MODELSTORE,
        EDMModelServer = MODELSERVER,
    }
    public interface IEdmExceptionHandler {
        void OnEdmConnectionDown(string cErrorDescription);
    }
}
