/// <summary>
/// Progress states of model file generation, reported one by one through the callback below.
/// </summary>
public enum ViewerModelFileGenerationStatus : int {
    Invalid = 0,
    Checking = 1,
    Generating = 2,
    Downloading = 3,
    Valid = 4,
    // The names the IFC viewer window reads for the same two states.
    FormatInvalid = Invalid,
    Success = Valid,
    // The names 005's EDM connection manager reports the same steps under for a model on the server.
    CheckModelOnServer = Checking,
    Generating3DRemoteModel = Generating,
    Downloading3DRemoteModel = Downloading,
}
public delegate void ViewerModelFileGenerationCallback(ViewerModelFileGenerationStatus nType);
