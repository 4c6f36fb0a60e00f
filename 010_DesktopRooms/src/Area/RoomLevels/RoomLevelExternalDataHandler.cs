/*
 * Fills space count and space area on room level rows and the project row from the current
 * external data source, and compares them with stored room counts and programmed net areas. The
 * constructor resolves four attribute definitions once from the property mappers. AddExternalData
 * queries the external room handler once for all room level rows and writes each level's figures
 * and differences. It then sums the depth 1 rows into the project row and compares that total with
 * the project's own stored values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.ColumnValueExtractors;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Desktop.Rooms.Area.RoomLevels
{
    class RoomLevelExternalDataHandler
    {   
        private readonly RoomLevelRowViewModelBaseFactory viewModelBaseFactory;
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        private readonly AttributeDefinition projectRoomCountDefinition;
        private readonly AttributeDefinition projectProgrammedNetAreaDefinition;
        private readonly AttributeDefinition roomLevelRoomCountDefinition;
        private readonly AttributeDefinition roomLevelProgrammedNetAreaDefinition;
        /// <summary>
        /// Each First call throws if the mapper lacks the expected property id, so construction
        /// requires all four properties to be defined for ProjectEntity and RoomLevel.
        /// </summary>
        public RoomLevelExternalDataHandler(RoomLevelRowViewModelBaseFactory viewModelBaseFactory, IExternalDataSourceRegistry externalDataSourceRegistry, IItemPropertyMapperFactory mapperFactory)
        {
            this.viewModelBaseFactory = viewModelBaseFactory;        
            this.externalDataSourceRegistry = externalDataSourceRegistry;           
            var projectEntityDbDefinitions = mapperFactory.Get(typeof(ProjectEntity)).GetAllProperties();
            this.projectRoomCountDefinition = projectEntityDbDefinitions.First(def => def.StringId == ProjectEntityPropertyMapper.NoRoomsPropertyId);
            this.projectProgrammedNetAreaDefinition = projectEntityDbDefinitions.First(def => def.StringId == ProjectEntityPropertyMapper.SumRoomProgrammedNetAreaPropertyId);      
            var roomLevelDbDefinitions = mapperFactory.Get(typeof(RoomLevel)).GetAllProperties();
            this.roomLevelRoomCountDefinition = roomLevelDbDefinitions.First(def => def.StringId == RoomLevelPropertyMapper.NoRoomsPropertyId);
            this.roomLevelProgrammedNetAreaDefinition = roomLevelDbDefinitions.First(def => def.StringId == RoomLevelPropertyMapper.SumRoomProgrammedNetAreaPropertyId);      
        }

        public void AddExternalData(IList<RoomLevelRowViewModelBase> roomLevelVms)
        {
            var externalDataSource = externalDataSourceRegistry.GetCurrent();
            var externalRoomHandler = externalDataSource?.GetObjectHandler<Room, IExternalRoom>() as IExternalRoomHandler;

            // Without a current source or room handler, every row keeps its existing values.
            if (externalRoomHandler == null) { return; }

            var externalRooms = new List<IExternalRoom>();

            // Only RoomLevelRowViewModel rows are sent to the query; an empty result leaves all
            // rows untouched.
            var roomLevels = roomLevelVms.Where(vm => vm is RoomLevelRowViewModel).Select(vm => vm.Item).ToList();
            var queryResults = externalRoomHandler.GetSpaceCountAndAreaForRoomsInRoomLevels(roomLevels).ToList();
            if (queryResults.Empty()) { return; }

            foreach (var roomLevelVm in roomLevelVms)
            {                
                // Every other row must have a result with the same RoomLevel id, since First
                // throws when none is found.
                if (roomLevelVm is ProjectRowViewModel) { continue; }
                var result = queryResults.First(queryResult => queryResult.RoomLevel.Id == roomLevelVm.Item.Id);
                var roomLevel = result.RoomLevel;
                roomLevelVm.SpaceCount = result.MatchingSpaceCount;
                roomLevelVm.SumSpaceArea = System.Convert.ToDecimal(result.SumSpaceArea.Value);

                var roomLevelRoomCount = System.Convert.ToInt32(roomLevel.GetValue(roomLevelRoomCountDefinition));
                // Differences use the level's stored values: 8 spaces against 6 stored rooms give
                // 2, and 120 of space area against 100 programmed net area give 20.
                roomLevelVm.DiffSpaceCountRoomCount = roomLevelVm.SpaceCount - roomLevelRoomCount;
                var roomLevelProgrammedNetArea = System.Convert.ToDecimal(roomLevel.GetValue(roomLevelProgrammedNetAreaDefinition));
                roomLevelVm.DiffSpaceAreaProgrammedNetArea = roomLevelVm.SumSpaceArea - roomLevelProgrammedNetArea;
            }

            var projectVm = roomLevelVms.First(vm => vm is ProjectRowViewModel) as ProjectRowViewModel;
            if (projectVm == null) { return; }

            // Only depth 1 rows are added into the project totals, and they are added onto the
            // project row's current values, which are expected to start at zero.
            roomLevelVms.Where(vm => vm.Depth == 1).ForEach(vm =>
            {
                projectVm.SpaceCount += vm.SpaceCount;
                projectVm.SumSpaceArea += vm.SumSpaceArea;
            });

            var projectEntity = projectVm.Project;
            var projectRoomCount = System.Convert.ToInt32(projectEntity.GetValue(projectRoomCountDefinition));

            // The project differences compare the summed external figures with the project's own
            // stored room count and programmed net area, not with a sum of level values.
            projectVm.DiffSpaceCountRoomCount =  projectVm.SpaceCount - projectRoomCount;           
            
            var programmedNetArea = System.Convert.ToDecimal(projectEntity.GetValue(projectProgrammedNetAreaDefinition));
            projectVm.DiffSpaceAreaProgrammedNetArea = projectVm.SumSpaceArea - programmedNetArea;

            if (externalRooms.Any())
            {
                viewModelBaseFactory.CreateFor(externalRooms, roomLevelVms);
            }

        }
    }
}
