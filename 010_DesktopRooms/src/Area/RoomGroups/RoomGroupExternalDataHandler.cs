/*
 * Fills the space count and summed space area of room group rows from the current external data
 * source, then totals them onto the room group type row. AddExternalData first resolves an
 * external room handler. It then loads the rooms of every group of the type in one
 * IRoomGroupService call and asks the handler for each group's figures. Only after every group row
 * is updated does it add the group rows into the type row.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Rooms;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Desktop.Rooms.Area.RoomGroups
{
    class RoomGroupExternalDataHandler
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        private readonly IRoomGroupService roomGroupService;

        public RoomGroupExternalDataHandler(IExternalDataSourceRegistry externalDataSourceRegistry, IRoomGroupService roomGroupService)
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            this.roomGroupService = roomGroupService;
        }

        public void AddExternalData(IList<RoomGroupRowViewModelBase> roomGroupVms)
        {
            var externalDataSource = externalDataSourceRegistry.GetCurrent();
            var externalRoomHandler = externalDataSource?.GetObjectHandler<Room, IExternalRoom>() as IExternalRoomHandler;

            // Without a current source or a room handler, every row keeps its existing values.
            if (externalRoomHandler == null) { return; }

            var roomGroupTypeVm = roomGroupVms.First(vm => vm is RoomGroupTypeRowViewModel) as RoomGroupTypeRowViewModel;
            if (roomGroupTypeVm == null) { return; }

            // One service call serves all groups, and each group row then looks up its own entry
            // by RoomGroupId.
            var roomsInRoomGroups = roomGroupService.GetRoomsInRoomGroups(roomGroupTypeVm.RoomGroupType).ToList();

            foreach (var roomGroupVm in roomGroupVms)
            {
                if (roomGroupVm is RoomGroupTypeRowViewModel) { continue; }

                var roomsInRoomGroup = roomsInRoomGroups.FirstOrDefault(x => x.RoomGroupId == roomGroupVm.Item.Id);
                // A group with no entry keeps its previous SpaceCount and SumSpaceArea, and those
                // values still go into the type total below.
                if (roomsInRoomGroup == null) { continue; }

                var result = externalRoomHandler.GetSpaceCountAndAreaForRoomsInRoomGroup(roomGroupVm.Item, roomsInRoomGroup.Rooms);
                roomGroupVm.SpaceCount = result.MatchingSpaceCount;
                roomGroupVm.SumSpaceArea = System.Convert.ToDecimal(result.SumSpaceArea.Value);
            }

            var roomGroupRowVms = roomGroupVms.Where(vm => vm is RoomGroupRowViewModel);
            roomGroupRowVms.ForEach(vm =>
            {                
                // Totals are added onto the type row's current values, so that row is expected to
                // start at zero; groups with 3 and 5 spaces give 8.
                roomGroupTypeVm.SpaceCount += vm.SpaceCount;
                roomGroupTypeVm.SumSpaceArea += vm.SumSpaceArea;
            });
        }
    }
}
