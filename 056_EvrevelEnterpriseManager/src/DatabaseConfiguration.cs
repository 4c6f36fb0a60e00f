/*
 * Contract for configurations that build a Source from a path.
 */
namespace Evrevel.Enterprise.Manager
{
    public interface DatabaseConfiguration
    {
        Source CreateSource(string sourcePath);
    }
}
