/*
 * Room equipment whose object id is its list type's id; EquipmentListType must be set first.
 */
namespace SYVARO.Finishes
{
    using Domain;

    public class NullRoomEquipment : RoomEquipmentType
    {
        protected override object ObjectId
        {
            get
            {
                return this.EquipmentListType.Id;
            }
        }
    }
}
