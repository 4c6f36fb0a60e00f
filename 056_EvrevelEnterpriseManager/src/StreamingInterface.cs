/*
 * Contract for streaming model data: a root setting plus init, update, delete and revision listing
 * by model id.
 */
namespace Evrevel.Enterprise.Manager
{
    public interface StreamingInterface
    {
        string Root { get; set;}

        bool Init(string modelId);
        int Update(string modelId, Source source, string[] includeGuids, string[] excludeGuids);

        bool Delete(string modelId);
        int[] GetRevisions();
    }
}
