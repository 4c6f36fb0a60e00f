using System.Collections.Generic;

namespace Integration.Components
{
    /// <summary>
    /// Links model instances to a planned occurrence and syncs their values.
    /// </summary>
    public interface IModelLinkService
    {
        void AddOccurrence(int occurrenceId, IEnumerable<string> instanceIds);
        void LinkAndSync(int occurrenceId, IEnumerable<string> instanceIds);
        void Sync(int occurrenceId, IEnumerable<string> instanceIds);
    }
}
