/*
 * Exposes the integer id of the equipment list shown by a tab.
 */
namespace Desktop.Rooms.RoomDialog
{
    public interface IEquipmentListTab
    {
        int EquipmentListId { get; }
    }
}
