/*
 * Shows a preview of merging a source room into a target room and returns occurrence comparison
 * results.
 */
#region

using System.Collections.Generic;
using Domain;
using Domain.Services;

#endregion

namespace Desktop.Rooms.Dialogs.MergeRooms
{
    public interface IMergeRoomsDialog
    {
        IEnumerable<OccurrenceComparisonResult> ShowMergePreview(Room sourceRoom, Room targetRoom,
            IEnumerable<OccurrenceComparisonResult> occurrenceComparisonResults);
    }
}
