/*
 * Creates room template files and loads the files of a room template. Create checks the template
 * list, has the base class build the file and attaches the templates. GetFilesFor maps attribute
 * definitions through the RoomTemplateFile mapper resolved in the constructor. It then queries
 * through the injected builder, filtered by the template's Id.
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
    public class RoomTemplateFileService : AbstractFileServiceBase, IRoomTemplateFileService
    {
        private readonly IDbItemBuilder<RoomTemplateFile> itemMapperBuilder;
        private readonly IItemPropertyMapper propertyMapper;

        #region Constructors & Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RoomTemplateFileService"/> class.
        /// </summary>
        public RoomTemplateFileService(IDbItemBuilder<RoomTemplateFile> itemMapperBuilder,
            IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.itemMapperBuilder = itemMapperBuilder;
            // Resolved once so GetFilesFor reuses the same mapper instead of asking the factory
            // per call.
            propertyMapper = propertyMapperFactory.Get<RoomTemplateFile>();
        }


        #endregion

        public RoomTemplateFile Create(string name, string path, IEnumerable<RoomTemplate> entities)
        {
            // The guard runs before the base Create, so nothing is built when it throws.
            entities.ThrowIfNullOrEmpty("entities");
            var result = Create<RoomTemplateFile>(name, path);
            result.RoomTemplates.AddRangeUnique(entities);
            return result;
        }

        #region Methods

        /// <summary>
        /// Returns all RoomTemplateFiles for a room template
        /// </summary>
        public IEnumerable<RoomTemplateFile> GetFilesFor(RoomTemplate roomTemplate, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
        {
            roomTemplate.ThrowIfNull("roomTemplate");
            var attDef = attributesDefinitionsToLoad.Select(def => propertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
            // This filter is built from the template's Id, whereas RoomFileService passes the room
            // itself. A null template is rejected above, before Id is read.
            return itemMapperBuilder.GetItems(attDef, RoomTemplateFileFilters.FilterByRoomTemplateId(roomTemplate.Id));
        }



        #endregion
    }
}
