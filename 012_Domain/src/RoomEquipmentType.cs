/*
 * Records a room's equipment status for one equipment list type, with an optional template and the
 * creating user. The second constructor takes the related objects and copies their ids into the
 * key fields, using 0 when an object is null. It then lets the registered mapper's related-item
 * definitions refresh key attributes from this item.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class RoomEquipmentType : DbParametricItem
    {
        public RoomEquipmentType()
        {
        }

        public RoomEquipmentType(Room room, EquipmentListType equipmentListType)
        {
            Room = room;
            RoomId = room?.Id ?? 0;

            EquipmentListType = equipmentListType;
            EquipmentListTypeId = equipmentListType?.Id ?? 0;
            // This call must come after the assignments above, so that the refresh sees the room
            // and list type already set.
            RefreshFromKeys();
        }

        public EquipmentStatus EquipmentStatus { get; set; }
        public string EquipmentStatusText { get; set; }
        public Room Room { get; set; }
        public int RoomId { get; set; }
        public EquipmentListType EquipmentListType { get; set; }
        public int EquipmentListTypeId { get; set; }
        public RoomTemplate RoomTemplate { get; set; }
        public GaltenixUser User { get; set; }

        public int RoomTemplateId { get; set; }

        private void RefreshFromKeys()
        {
            var mapper = DbItemMapperFactory.Instance.Get<RoomEquipmentType>();
            this.SetRelatedItemDefinitions(mapper.RelatedItemDefinitions);
            foreach (var definition in mapper.RelatedItemDefinitions)
            {
                definition.RefreshKeyAttributes(this);
            }
        }
    }
}
