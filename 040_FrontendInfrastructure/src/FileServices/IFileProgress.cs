namespace Frontend.Infrastructure.FileServices
{
    /// <summary>
    /// Receives the progress and errors of a file transfer (the members are those of Infrastructure's IFileProgress).
    /// </summary>
    public interface IFileProgress : global::Infrastructure.FileServices.IFileProgress
    {
    }
}
