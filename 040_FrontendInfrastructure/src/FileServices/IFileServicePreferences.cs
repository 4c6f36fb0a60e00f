namespace Frontend.Infrastructure.FileServices
{
    /// <summary>
    /// Connection and limit settings sent along with file service calls (the members are those of Infrastructure's IFileServicePreferences).
    /// </summary>
    public interface IFileServicePreferences : global::Infrastructure.FileService.IFileServicePreferences
    {
    }
}
