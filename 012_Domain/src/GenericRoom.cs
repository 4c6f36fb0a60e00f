/*
 * Base class for rooms, holding the room's number, area, level, template and equipment list types.
 * A room is read-only when the user lacks room write permission or the room is marked deleted. The
 * equipment lookups search RoomEquipmentTypes by list type or list type id and return the first
 * match. The status methods report NotCreated when no entry matches.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Relations;
using System;
using System.Linq;

namespace Domain
{
    public abstract class GenericRoom : AbstractRoom
    {
        public string Number { get; set; }
        public decimal DesignedArea { get; set; }
        public int RoomLevelId { get; set; }
        public RoomLevel RoomLevel { get; set; }
        public string DrawingName { get; set; }

        public string UserRoomNumber { get; set; }

        /// <summary>
        /// Deleted has a private setter, so outside code can read it but only this class can change
        /// it.
        /// </summary>
        public bool Deleted { get; private set; }

        public int? RdsTemplateId { get; set; }

        public override RDSStatus RdsType { get; set; }

        public RoomTemplate RfpTemplate { get; set; }
        public IHasManyList<RoomEquipmentType> RoomEquipmentTypes { get; private set; }

        protected override object ObjectId
        {
            get { return Id; }
        }

        public override bool IsReadOnly(IUserPermission user)
        {
            // Deleted rooms stay read-only even for users with write rights.
            return !user.RoomRights.HasWritePermission() || Deleted;
        }

        public RoomEquipmentType GetRoomEquipmentType(EquipmentListType type)
        {
            // If several entries share a type, only the first is returned; with no match the
            // result is null.
            return RoomEquipmentTypes.FirstOrDefault(t => t.EquipmentListType.Equals(type));
        }
        public RoomEquipmentType GetRoomEquipmentType(int type)
        {
            return RoomEquipmentTypes.FirstOrDefault(t => t.EquipmentListType.Id.Equals(type));
        }

        public EquipmentStatus GetRoomEquipmentStatus(EquipmentListType type)
        {
            var roomEquipmentType = this.GetRoomEquipmentType(type);
            // A missing entry maps to NotCreated rather than null.
            return roomEquipmentType != null ? roomEquipmentType.EquipmentStatus : EquipmentStatus.NotCreated;
        }
        public EquipmentStatus GetRoomEquipmentStatus(int type)
        {
            var roomEquipmentType = this.GetRoomEquipmentType(type);
            return roomEquipmentType != null ? roomEquipmentType.EquipmentStatus : EquipmentStatus.NotCreated;
        }
    }
}
