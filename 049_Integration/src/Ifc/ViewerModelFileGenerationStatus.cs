namespace Integration.Ifc
{
    /// <summary>
    /// States of producing the viewer model file.
    /// </summary>
    public enum ViewerModelFileGenerationStatus
    {
        Invalid, Checking, Generating, Downloading, Valid, PermissionDenied
    }
}
