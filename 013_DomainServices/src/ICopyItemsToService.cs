/*
 * Same contract as the single-target copy service but for many target rooms. Here the occurrence
 * check takes a set of room templates.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface ICopyItemsToService
    {
        bool CanCopyItems(AbstractRoom fromRoom, IEnumerable<AbstractRoom> toRooms, int equipmentListTypeId, out string reason);

        bool CopyItems(AbstractRoom fromRoom, IEnumerable<AbstractRoom> toRooms, int equipmentListTypeId);

        bool ContainsOccurrences(IEnumerable<RoomTemplate> roomTemplates, int equipmentListTypeId);
    }
}
