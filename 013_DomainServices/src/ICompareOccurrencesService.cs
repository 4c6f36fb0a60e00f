/*
 * Compares the occurrences of a source room and a target room, given by id or by room object. The
 * results have the type that IMergeOccurrencesService also accepts.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface ICompareOccurrencesService
    {
        IEnumerable<OccurrenceComparisonResult> CompareRoomOccurrences(int sourceRoomId, int targetRoomId);
        IEnumerable<OccurrenceComparisonResult> CompareRoomOccurrences(Room sourceRoom, Room targetRoom);
    }
}
