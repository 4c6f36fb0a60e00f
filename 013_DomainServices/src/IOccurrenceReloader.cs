using System.Collections.Generic;

namespace Domain.Services
{
    /// <summary>
    /// Allows entitites to be reloaded within one large statement to reduce DB access. 
    /// This interface in no way is expected to be a permanent solution. 
    /// </summary>
    public interface IOccurrenceReloader
    {
        /// <summary>
        /// Reloads the rooms of all given occurrences in one statement instead of one query per
        /// occurrence.
        /// </summary>
        void ReloadWithRoom(IEnumerable<Occurrence> occurrences);
    }
}
