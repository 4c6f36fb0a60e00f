/*
 * Produces the room tree parameters for the search dialog, restricted to one equipment list type
 * and optionally excluding one room. Each call to UpdateTreeOptions builds a new DbFilter from the
 * stored type and room and passes it to SelectRoomDialog.GetRoomParams.
 */
using System.Collections.Generic;
using Desktop.Common.Search;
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
            // equipmentListType is checked with ThrowIfNull here because UpdateTreeOptions later
            // reads its Id.
            equipmentListType.ThrowIfNull(nameof(equipmentListType));
            this.equipmentListType = equipmentListType;
            this.executer = executer;
            this.project = project;
            this.roomBuilder = roomBuilder;
            this.roomLevelBuilder = roomLevelBuilder;
            this.roomToIgnore = roomToIgnore;
        }

        /// <summary>
        /// The room tree of SelectRoomDialog, its rooms narrowed to those that hold this equipment
        /// list (as CreateCopiedEquipmentCommand narrows its source rooms), less the room to ignore.
        /// The search dialogs rebuild it whenever another equipment list type is picked.
        /// </summary>
        public TreeListSelectionDialogParameters<RoomLevel, Room> UpdateTreeOptions()
        {
            // The subquery counts room_equipment_type rows that link the room to the type bound
            // through :equipmentListType. For example, type Id 7 keeps a room that has at least
            // one row for type 7.
            var filter = new DbFilter("((SELECT Count(equipment_list_type_id) FROM room_equipment_type WHERE room_equipment_type.room_id = room.id AND equipment_list_type_id=:equipmentListType) > 0)",
                new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("equipmentListType", equipmentListType.Id) });
            // With a room to ignore, say Id 12, the filter is combined with id NOT IN (12); an
            // empty Maybe leaves only the type condition.
            if (roomToIgnore.HasValue)
                filter = filter.And(DbFilter.For<Room>(w => w.Where(r => r.Id).NotIn(new[] { roomToIgnore.Value.Id })));
            return SelectRoomDialog.GetRoomParams(executer, project, filter);
        }
    }
}
