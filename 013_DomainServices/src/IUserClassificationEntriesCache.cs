/*
 * Caches the classification entries available per classification type and permission level. Clear
 * empties the cache.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IUserClassificationEntriesCache
    {
        IEnumerable<ClassificationEntry> AvailableClassificationEntries(int forClassificationTypeId, PermissionLevel forPermissionLevel);
        void Clear();
    }
}
