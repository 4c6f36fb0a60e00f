/*
 * Creates room level files and loads the files of a room level. Create checks the level list, has
 * the base class build the file and attaches the levels. GetFilesFor maps attribute definitions
 * through the RoomLevelFile mapper resolved in the constructor. It then queries through the
 * injected builder with a filter for the given level.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Rooms;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;

namespace Domain.Services.Files
{
    public class RoomLevelFileService : AbstractFileServiceBase, IRoomLevelFileService
    {
        private readonly IDbItemBuilder<RoomLevelFile> itemMapperBuilder;
        private readonly IItemPropertyMapper propertyMapper;

        #region Constructors & Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RoomLevelFileService"/> class.
        /// </summary>
        public RoomLevelFileService(IDbItemBuilder<RoomLevelFile> itemMapperBuilder,
            IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.itemMapperBuilder = itemMapperBuilder;
            // Resolved once so GetFilesFor does not ask the factory on each call.
            propertyMapper = propertyMapperFactory.Get<RoomLevelFile>();
        }


        #endregion

        public RoomLevelFile Create(string name, string path, IEnumerable<RoomLevel> entities)
        {
            // The guard runs before the base Create, so nothing is built when it throws.
            entities.ThrowIfNullOrEmpty("entities");
            var result = Create<RoomLevelFile>(name, path);
            result.RoomLevels.AddRangeUnique(entities);
            return result;
        }

        #region Methods

        /// <summary>
        /// Returns all RoomLevelFiles for a room level
        /// </summary>
        public IEnumerable<RoomLevelFile> GetFilesFor(RoomLevel roomLevel, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
        {
            roomLevel.ThrowIfNull("roomLevel");
            // Each definition's StringId picks the matching RoomLevelFile property, and ToList
            // completes the lookups before GetItems runs.
            var attDef = attributesDefinitionsToLoad.Select(def => propertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
            return itemMapperBuilder.GetItems(attDef, RoomLevelFileFilters.FilterByRoomLevel(roomLevel));
        }



        #endregion
    }
}
