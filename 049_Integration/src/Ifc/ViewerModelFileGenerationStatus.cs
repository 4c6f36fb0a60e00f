namespace Integration.Ifc
{
    /// <summary>
    /// States of producing the viewer model file.
    /// </summary>
    public enum ViewerModelFileGenerationStatus
    {
        Invalid, Checking, Generating, Downloading, Valid, PermissionDenied,

        /// <summary>No model to show (none open, or the generation was given up).</summary>
        Idle,

        /// <summary>The viewer file could not be made or read (the message stands in the path).</summary>
        Error,

        // The names the client's IFC file operations and the IFC viewer pane give the same states.
        Updated = Valid,
        ModelAvaiable = Valid,
        ModelInvalid = Invalid,
        CheckingModel = Checking,
        GeneratingModel = Generating,
        DownloadingIfcModel = Downloading
    }
}
