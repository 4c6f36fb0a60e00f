/*
 * Contract for moving occurrences to another room or to another equipment list.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IMoveOccurrenceService
    {
        bool MoveOccurrenceToRoom(IEnumerable<Occurrence> occurrences, Room room, EquipmentListType equipmentListType);

        /// <summary>
        /// The Can methods and GetEquipmentListsForMovingOccurrence tell whether and where a move
        /// is possible. The Move methods perform the move and report success as a bool.
        /// </summary>
        bool CanOccurrencesBeMoved(IEnumerable<Occurrence> occurrences);
        IEnumerable<EquipmentListType> GetEquipmentListsForMovingOccurrence(IEnumerable<Occurrence> occurrences);
        bool CanChangeEquipmentListTo(IEnumerable<Occurrence> occurrences, EquipmentListType equipmentListType);
        bool MoveOccurrencesToEquipmentList(IEnumerable<Occurrence> occurrences, EquipmentListType equipmentListType);

        bool CanChangeEquipmentList(IEnumerable<Occurrence> occurrences);
    }
}
