/*
 * Builds the search-column descriptors for RoomOrDeletedRoom on each call. A fixed set of mapped
 * properties comes first. Then comes one descriptor per room status classification type found in
 * the item cache, grouped under the localized status label. Last comes one options attribute per
 * room group type, listing that type's groups by name. Cache contents are read at call time, so
 * the result follows whatever types and groups are currently cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;
using Languages;

namespace Domain.Services.Rooms
{
    public class RoomOrDeletedRoomSearchAttributeBuilder : SearchAttributeBuilderBase<RoomOrDeletedRoom>
    {
        /// <summary>
        /// Source of the classification types, group types and groups that drive the dynamic
        /// columns.
        /// </summary>
        private readonly IItemCache cache;
        private readonly IItemPropertyMapperAttributeDescriptorBuilder descriptionBuilder;

        public RoomOrDeletedRoomSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory, IItemCache cache)
            : base(itemPropertyMapperFactory)
        {
            this.cache = cache;
            // Built once and reused by every AddOptionsAttribute call. GetSearchColumnDescriptors
            // creates a separate descriptor builder for the other columns.
            descriptionBuilder = CreateAttributeDescriptor();
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var mapper = PropertyMapper;
            var attributeDescriptor = CreateAttributeDescriptor();
            var resultList = new List<IAttributeDescriptor>();

            var attributes = new[]
            {
                mapper.GetPropertyRecursiveById("level_or_parents"),
                mapper.GetProperty(a => a.RoomFunctionNumber),
                mapper.GetProperty(a => a.Number),
                mapper.GetProperty(a => a.UserRoomNumber),
                mapper.GetProperty(a => a.Note),
                mapper.GetProperty(a => a.Name),
                mapper.GetProperty(a => a.Description)
            };

            foreach (var attribute in attributes)
            {
                var descriptor = attributeDescriptor.GetAttributeDescriptorForAttributeDefinition(attribute);
                // Only attributes the mapper resolved, that is, non-null ones, have their
                // descriptor added.
                if (attribute != null)
                {
                    resultList.Add(descriptor);
                }
            }

            foreach (ClassificationType statusType in cache.Items<ClassificationType>().Where(t => t.IsRoomClassification && t.IsStatus))
            {
                // The attribute name embeds the status type id; a type with id 7 gives
                // "ce7_id_or_parents".
                var attributeName = $"ce{statusType.Id}_id_or_parents";
                var statusMapperProperty = mapper.GetPropertyRecursiveById(attributeName);
                var itemMapperProperty = attributeDescriptor.GetAttributeDescriptorForAttributeDefinition(statusMapperProperty);
                // Wraps the descriptor so that GroupName can be set to the localized LANG_STATUS
                // text, which puts every status column in one group.
                var statusMapperAttributeDescriptorProxy = new AttributeDescriptorProxy(itemMapperProperty)
                {
                    GroupName = Language.GetLang("LANG_STATUS")
                };

                resultList.Add(statusMapperAttributeDescriptorProxy);
            }

            foreach (var groupType in cache.Items<RoomGroupType>())
            {
                // The related mapper is keyed by the group type id. The options passed are the
                // cached groups whose GroupType equals this type, labelled by group name. The
                // column title is the type name, or empty when it has none.
                var mapperRooms = mapper.GetExtraRelatedMapper<RoomOrDeletedRoom, RoomGroup>(groupType.Id);
                resultList.Add(AddOptionsAttribute<Room, RoomGroup>(
                    mapperRooms,
                    groupType.Name.ToFormattableOrEmpty(), Language.Get("LANG_ZONE"),
                    cache.Items<RoomGroup>().Where(g => g.GroupType.Equals(groupType)).AsList(),
                    g => g.Name,
                    descriptionBuilder));
            }

            return resultList;
        }
    }
}
