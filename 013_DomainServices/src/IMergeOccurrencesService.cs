/*
 * Merges occurrences into a target room, either from a source room or room id, or from results of
 * the occurrence comparison service.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IMergeOccurrencesService
    {
        bool MergeOccurrences(Room source, Room target);
        bool MergeOccurrences(int sourceRoomId, int targetRoomId);
        bool MergeOccurrences(IEnumerable<OccurrenceComparisonResult> occurrenceComparisonResults, int targetRoomId);
    }
}
