/*
 * Queries the links between rooms and equipment list types through the item builder. Two methods
 * filter on room and list type together, and one filters on room alone. The parameter order
 * differs: the first method takes the list type id before the room id, the second takes the room
 * id first.
 */
using System.Collections.Generic;
using System.Linq;
namespace Domain.Services.EquipmentLists
{
    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;

    internal sealed class RoomEquipmentTypes : IRoomEquipmentTypes
    {
        #region Fields

        private readonly IDbItemBuilder<RoomEquipmentType> builder;

        #endregion

        #region Constructors and Destructors

        public RoomEquipmentTypes(IDbItemBuilder<RoomEquipmentType> builder)
        {
            this.builder = builder;
        }

        #endregion

        #region Public Methods and Operators

        public RoomEquipmentType GetForEquipmentListTypeAndRoom(int id, int roomId)
        {
            // Loads the list type, room and room template together with the link; returns null
            // when no link matches.
            return builder.Filter(
                f =>
                    f.Where(t => t.EquipmentListType)
                        .IsEqualTo(id)
                        .And(t => t.Room)
                        .IsEqualTo(roomId))
                .Including(o => o.EquipmentListType)
                .Including(o => o.Room)
                .Including(o => o.RoomTemplate)
                .Get()
                .FirstOrDefault();
        }

        public bool DoesRoomHaveGivenEquipmentList(int roomId, int equipmentListTypeId)
        {
            // Only whether a link exists matters here, so no related items are included.
            var roomTypes = builder.Filter(f => 
                    f.Where(t => t.EquipmentListType)
                    .IsEqualTo(equipmentListTypeId)
                    .And(t => t.Room)
                    .IsEqualTo(roomId))
                .Get();

            return roomTypes.Any();
        }

        public IEnumerable<EquipmentListType> GetAllForRoom(int roomId)
        {
            // The status test runs on the items Get returns and keeps only NotEvaluated and
            // Specified links; their list types are returned in a new list.
            return
                builder.Filter(f => f.Where(t => t.Room).IsEqualTo(roomId))
                    .Get()
                    .Where(
                        roomList => roomList.EquipmentStatus == EquipmentStatus.NotEvaluated ||
                        roomList.EquipmentStatus == EquipmentStatus.Specified)
                    .Select(roomList => roomList.EquipmentListType)
                    .ToList();
        }

        #endregion
    }
}
