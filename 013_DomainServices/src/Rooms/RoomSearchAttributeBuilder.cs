/*
 * Builds the search column descriptors for rooms from three sources. The first is a fixed set of
 * room properties. The second gives one column per room status classification type, and the third
 * gives one option column per room group type. The status and group columns come from whatever the
 * item cache holds at call time, so the list changes with the cached data.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Languages;
using Infrastructure.SearchColumns;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Rooms
{
    public class RoomSearchAttributeBuilder : SearchAttributeBuilderBase<Room>
    {
        private readonly IItemCache cache;
        /// <summary>
        /// Created once in the constructor and shared by every room group option column. The fixed
        /// and status columns use a builder created on each call.
        /// </summary>
        private readonly IItemPropertyMapperAttributeDescriptorBuilder descriptionBuilder;

        public RoomSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory, IItemCache cache)
            : base(itemPropertyMapperFactory)
        {
            this.cache = cache;

            descriptionBuilder = CreateAttributeDescriptor();
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var pm = PropertyMapper;
            var abd = CreateAttributeDescriptor();

            var searchAttributeDescriptors = new List<IAttributeDescriptor>();

            // The array order sets the column order. "level_or_parents" is looked up by property
            // id instead of by lambda.
            var queryAttributes = new[]
            {
                pm.GetPropertyRecursiveById("level_or_parents"),
                pm.GetProperty(e => e.RoomFunctionNumber),
                pm.GetProperty(e => e.Number),
                pm.GetProperty(e => e.UserRoomNumber),
                pm.GetProperty(e => e.Note),
                pm.GetProperty(e => e.Name),
                pm.GetProperty(e => e.Description)
            };

            foreach (var attributeDefinition in queryAttributes)
            {
                var descriptor = abd.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);

                // Only definitions that resolved to non-null are added.
                if (attributeDefinition != null)
                {
                    searchAttributeDescriptors.Add(descriptor);
                }
            }

            // Status group
            var statusTypes =
                from t in cache.Items<ClassificationType>()
                where t.IsRoomClassification && t.IsStatus
                select t;

            foreach (var t in statusTypes)
            {
                // Builds the property id from the type id. For example, type 5 gives
                // "ce5_id_or_parents".
                var idOrParentsId = $"ce{t.Id}_id_or_parents";
                var attributeDefinition = pm.GetPropertyRecursiveById(idOrParentsId);
                // The proxy wraps the normal descriptor so the column is listed under the
                // localized status group name.
                var descriptor = new AttributeDescriptorProxy(abd.GetAttributeDescriptorForAttributeDefinition(attributeDefinition))
                {
                    GroupName = Language.GetLang("LANG_STATUS")
                };
                searchAttributeDescriptors.Add(descriptor);
            }
            
            foreach (var groupType in cache.Items<RoomGroupType>())
            {
                // Each group type becomes an options column named after the type and grouped under
                // the zone label. Its choices are the cached RoomGroups of that type, shown by
                // name.
                var propertyMapper = pm.GetExtraRelatedMapper<RoomGroup>(groupType.Id);
                searchAttributeDescriptors.Add(AddOptionsAttribute(propertyMapper, groupType.Name.ToFormattableOrEmpty(), Language.Get("LANG_ZONE"), 
                    cache.Items<RoomGroup>().Where(g => g.GroupType.Equals(groupType)).AsList(), e => e.Name, descriptionBuilder));
            }

            return searchAttributeDescriptors;
        }
    }
}
