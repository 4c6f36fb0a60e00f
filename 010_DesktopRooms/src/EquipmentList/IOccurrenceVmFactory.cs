/*
 * Declares a factory for occurrence view models with two entry points: finishes occurrences take
 * an equipment list category, equipment list occurrences do not.
 */
using Domain;

namespace Desktop.Rooms.EquipmentList
{
    /// <summary>
    /// TRoomType is contravariant, so a factory for a base room type can stand in where a derived
    /// room type is expected.
    /// </summary>
    public interface IOccurrenceVmFactory<TOccurrenceType, in TRoomType> 
        where TOccurrenceType : AbstractOccurrence
        where TRoomType : AbstractRoom
    {
        IOccurrenceViewModel<TOccurrenceType> NewFinishesOccurrence(TRoomType room, EquipmentListCategory category, RoomEquipmentType roomEquipmentType, Article article);
        IOccurrenceViewModel<TOccurrenceType> NewEquipmentListOccurrence(TRoomType room, RoomEquipmentType roomEquipmentType, Article article);
    }
}
