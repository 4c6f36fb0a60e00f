/*
 * Builds the row view models of the room level area list: one row per room level with its depth
 * and a hierarchical sort string, a project row placed first, and a row that gathers unmatched
 * external rooms. It also builds and caches the attribute definitions the list shows.
 * GetRoomLevelAreaDefinitions is the only place the depth attribute is set, so it has to run
 * before the room level overload of CreateFor for depths to be read from that attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Integration.Concepts.ExternalDataSources.Rooms;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using static Infrastructure.ORM.ItemPropertyMapperQueryPropertyExtensions;

namespace Desktop.Rooms.Area.RoomLevels
{
    class RoomLevelRowViewModelBaseFactory
    {
        private readonly IItemPropertyMapper<RoomLevel> propertyMapper;

        /// <summary>
        /// Both fields stay null until GetRoomLevelAreaDefinitions first runs, then keep their
        /// values for the life of the factory.
        /// </summary>
        private DbSelectAttributeDefinition depthAttribute;
        private List<DbAttributeDefinition> areaDefinitions;

        public RoomLevelRowViewModelBaseFactory(IItemPropertyMapper<RoomLevel> propertyMapper)
        {
            this.propertyMapper = propertyMapper;
        }

        public void CreateFor(ICollection<RoomLevel> roomLevels,  IList<RoomLevelRowViewModelBase> roomLevelVMs)
        {
            foreach (var roomLevel in roomLevels)
            {
                // Rows are appended in input order; parent-before-child ordering is encoded only
                // in SortString.
                var roomLevelRowVM = new RoomLevelRowViewModel(GetDepthValueForItem(roomLevel))
                {

                    Item = roomLevel,
                    SortString = GetSortString(roomLevel, roomLevels)
                };
                roomLevelVMs.Add(roomLevelRowVM);
            }
        }

        public void CreateFor(ProjectEntity project, IItemPropertyMapper<ProjectEntity> projectEntityPropertyMapper, RoomLevelToProjectPropertyConverter propertyConverter, IList<RoomLevelRowViewModelBase> roomLevelVms)
        {
            var roomLevelRowVM = new ProjectRowViewModel(project: project,
                                                    mapper: projectEntityPropertyMapper,
                                                    propertyConverter: propertyConverter);

            // Inserting at index 0 puts the project row ahead of any rows already in the list.
            roomLevelVms.Insert(0, roomLevelRowVM);
        }

        public void CreateFor(IList<IExternalRoom> externalRooms, IList<RoomLevelRowViewModelBase> roomLevelVms)
        {
            var roomLevelRowVM = new NonMatchingExternalRoomsRowViewModel(externalRooms)
            {
                SpaceCount = externalRooms.Count,
            };
            roomLevelRowVM.DiffSpaceCountRoomCount = roomLevelRowVM.SpaceCount;
            roomLevelVms.Add(roomLevelRowVM);
        }

        public ICollection<DbAttributeDefinition> GetRoomLevelAreaDefinitions()
        {
            // Later calls return the same list instance built on the first call, so the localized
            // group names are compared only once.
            if (areaDefinitions != null)
            {
                return areaDefinitions;
            }

            var all = this.propertyMapper.GetAllDbProperties().ToList();
            this.depthAttribute = (DbSelectAttributeDefinition)propertyMapper.GetPropertyRecursiveById(RoomLevelMapper.RoomLevelDepthPropertyId);
            // The depth and room-count definitions always lead the list. They are followed by the
            // database properties whose group is one of three localized area groups, in the
            // mapper's order.
            areaDefinitions = new List<DbAttributeDefinition>
            {
	            this.depthAttribute,
                (DbAttributeDefinition)this.propertyMapper.GetPropertyRecursiveById(RoomLevelPropertyMapper.NoRoomsPropertyId)
            };

            all.Where(p => p.AttributeGroup == Language.GetLang("LANG_PLANNED_AREAS_ON_FUNCTIONS") || p.AttributeGroup == Language.GetLang("LANG_PROGRAMMED_AREAS") || p.AttributeGroup == Language.GetLang("LANG_DESIGNED_AREAS")).ForEach(p => this.areaDefinitions.Add(p));

            return areaDefinitions;
        }        
        
        private int GetDepthValueForItem(RoomLevel roomLevel)
        {
            var depthValue = 1;
            if (roomLevel.HasAttribute(this.depthAttribute))
            {
                // The cast needs the stored depth to be a boxed int; a level without the attribute
                // keeps the default depth of 1.
                depthValue = (int)roomLevel.GetValue(this.depthAttribute);
            }
            return depthValue;
        }
        
        private string GetSortString(RoomLevel roomLevel, ICollection<RoomLevel> roomLevels)
        {
            return BuildSortString(roomLevel, roomLevels);
        }

        private string BuildSortString(RoomLevel roomLevel, ICollection<RoomLevel> roomLevels)
        {
            // Builds a pipe-joined chain of ids from the root down. For example, a level 7 whose
            // parent 3 has no parent gives "0|3|7". A level without a parent, or whose parent is
            // not in roomLevels, starts a new chain as "0|id".
            if (!roomLevel.ParentId.HasValue)
            {
                return $"0|{roomLevel.Id}";
            }

            // The parent is searched only within the given collection, so a partial collection
            // cuts the chain at that point.
            var parent = roomLevels.FirstOrDefault(level => level.Id == roomLevel.ParentId);
            if (parent == null)
            {
                return $"0|{roomLevel.Id}";
            }

            var parentSortString = BuildSortString(parent, roomLevels);
            return !parentSortString.IsNullOrEmpty() ? $"{parentSortString}|{roomLevel.Id}" : $"{roomLevel.Id}";
        }
    }
}
