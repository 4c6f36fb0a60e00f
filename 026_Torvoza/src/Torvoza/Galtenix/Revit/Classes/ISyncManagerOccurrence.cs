using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// The sync manager of planned occurrences and their model instances (SyncManagerOccurrence),
    /// as the selection scope binds it: an ISyncDataManager of occurrences.
    /// </summary>
    public interface ISyncManagerOccurrence : ISyncDataManager<global::Domain.Occurrence>
    {
    }
}
