/*
 * Adds the room-specific import attributes on top of those the base factory builds. There is one
 * attribute per room classification type, one per room group type, and one for the room level.
 * BuildCustom reads the types from the item cache, builds each attribute and keys it by the string
 * id of the mapped property it sets. Keys compare ordinally, and Dictionary.Add throws on a
 * duplicate key, so two types that map to the same string id abort the build.
 */
using Domain;
using Domain.Services;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Concepts.Import.RoomImporter
{
    public sealed class RoomImportAttributesFactory : RoomImportAttributesFactoryBase
    {
        private readonly IItemPropertyMapper<Room> propertyMapper;
        private readonly IItemCache itemCache;
        private readonly IProject project;
        private readonly ISqlExecuter sqlExecuter;

        public RoomImportAttributesFactory(IItemPropertyMapper<Room> propertyMapper,
            IRoomNameEditPreferences nameEditPreferences,
            IItemCache itemCache,
            IProject project,
            ISqlExecuter sqlExecuter)
            :base(propertyMapper, nameEditPreferences, itemCache)
        {
            this.propertyMapper = propertyMapper;
            this.itemCache = itemCache;
            // The project is kept only for the room level attribute.
            this.project = project;
            this.sqlExecuter = sqlExecuter;
        }

        protected override IReadOnlyDictionary<string, IImportAttribute> BuildCustom()
        {
            var attributeList = new Dictionary<string, IImportAttribute>(StringComparer.Ordinal);
            // Only classification types flagged as room classifications get an attribute.
            var classificationTypes = itemCache.Items<ClassificationType>().Where(t => t.IsRoomClassification);
            foreach (var classificationType in classificationTypes)
            {
                // The key is the string id of the classification entry's Code property under this
                // type.
                var attrDefinition = propertyMapper.GetExtraRelatedMapper<Room, ClassificationEntry>(classificationType).GetProperty(e => e.Code);

                var attribute = new RoomClassificationFromCodeImportAttribute(classificationType, propertyMapper, sqlExecuter);
                attributeList.Add(attrDefinition.StringId, attribute);
            }

            // Every room group type in the cache gets an attribute, keyed by its group Name
            // property.
            foreach (var groupType in itemCache.Items<RoomGroupType>())
            {
                var attrDefinition = propertyMapper.GetExtraRelatedMapper<Room, RoomGroup>(groupType).GetProperty(e => e.Name);

                var attribute = new RoomGroupFromCodeImportAttribute(groupType, propertyMapper, sqlExecuter) {StringId = attrDefinition.StringId };
                attributeList.Add(attrDefinition.StringId, attribute);
            }

            var roomLevelAttributeDefinition = propertyMapper.GetProperty(x => x.RoomLevel.Name);
            // The key is the string id of the room's RoomLevel.Name path, and the same id is
            // copied onto the attribute.
            attributeList.Add(roomLevelAttributeDefinition.StringId, new RoomLevelFromNameImportAttribute(propertyMapper, project, sqlExecuter) { StringId = roomLevelAttributeDefinition.StringId });

            return attributeList;
        }
    }
}
