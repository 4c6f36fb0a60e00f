/*
 * Picks the equipment list type for a room and an articleResp value. It also sets an occurrence's
 * room relation using an equipment list type id.
 */
using Domain;

namespace Integration.Import
{
    public interface IOccurrenceRoomService
    {
        EquipmentListType GetBestListToAddTo(Room room, string articleResp);

        void SetRoomRelationForOccurrence(Occurrence occurrence, Room room, int equipmentListTypeId);
    }
}
