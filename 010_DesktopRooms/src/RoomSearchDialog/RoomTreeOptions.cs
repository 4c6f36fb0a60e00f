using Domain;
using Domain.Services.EquipmentLists;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Frontend.Controls.WPF.ParametricItemList;

namespace Desktop.Rooms.RoomSearchDialog
{
    /// <summary>
    /// Holds what the room tree needs to list rooms for one equipment list type, optionally leaving
    /// out one room.
    /// </summary>
    public class RoomTreeOptions
    {
        private readonly EquipmentListType equipmentListType;
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly DbItemBuilder<Room> roomBuilder;
        private readonly DbItemBuilder<RoomLevel> roomLevelBuilder;
        private readonly Maybe<Room> roomToIgnore;

        public RoomTreeOptions(EquipmentListType equipmentListType, ISqlExecuter executer, IProject project, DbItemBuilder<Room> roomBuilder, DbItemBuilder<RoomLevel> roomLevelBuilder,
            Maybe<Room> roomToIgnore)
        {
            // A null equipment list type throws here, so every instance has one.
            equipmentListType.ThrowIfNull(nameof(equipmentListType));
            this.equipmentListType = equipmentListType;
            this.executer = executer;
            this.project = project;
            this.roomBuilder = roomBuilder;
            this.roomLevelBuilder = roomLevelBuilder;
            this.roomToIgnore = roomToIgnore;
        }
    }
}
