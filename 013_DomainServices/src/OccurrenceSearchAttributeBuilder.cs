/*
 * Builds the search columns for occurrences in four groups. The first group holds plain and
 * recursive property columns. The second holds option lists for the article's responsibility,
 * budget group and tender group and for the equipment list type. The third adds one zone option
 * list per cached room group type. The fourth adds one status column per classification type
 * marked as both an occurrence classification and a status. All option values and type lists are
 * read from the item cache each time the method runs. The number of zone and status columns
 * therefore follows the cached data.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Domain.Services
{
    public class OccurrenceSearchAttributeBuilder : SearchAttributeBuilderBase<Occurrence>
    {
        private readonly IItemCache cache;
        public OccurrenceSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory, IItemCache cache) : base(itemPropertyMapperFactory)
        {
            this.cache = cache;
        }
        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var mapper = PropertyMapper;

            var attributeBuilder = CreateAttributeDescriptor();

            var descriptors = new List<IAttributeDescriptor>();
            // The last three definitions are looked up by string id through
            // GetPropertyRecursiveById rather than by a property expression. A definition that
            // resolves to null is left out.
            foreach (var attributeDefinition in new[] { mapper.GetProperty(p => p.ClassificationNumber), mapper.GetProperty(p => p.RunNo), mapper.GetProperty(p => p.Comment), mapper.GetProperty(p => p.Article.BimId), mapper.GetProperty(p => p.Article.Ase), 
                                                        mapper.GetPropertyRecursiveById("room_id_level_or_parents"), mapper.GetPropertyRecursiveById("article_id_level_id_or_parents"), mapper.GetPropertyRecursiveById("is_sub_occurrence")})
            {
                var property = attributeBuilder.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);
                if (attributeDefinition != null) descriptors.Add(property);
            }

            // Each of these columns goes through the article relation first. The search therefore
            // filters occurrences by a property of their article, and every such column is grouped
            // under connections.
            descriptors.Add(AddOptionsAttribute(mapper.GetRelatedMapper(p => p.Article).GetRelatedMapper(a => a.Responsibility), Languages.Language.Get("LANG_RESPONSIBILITY"), Languages.Language.Get("LANG_CONNECTIONS"), cache.Items<Responsibility>().AsList(), (a) => a.CodeAndName, attributeBuilder));
            descriptors.Add(AddOptionsAttribute(mapper.GetRelatedMapper(p => p.Article).GetRelatedMapper(a => a.BudgetGroup), Languages.Language.Get("LANG_BUDGETGROUP"), Languages.Language.Get("LANG_CONNECTIONS"), cache.Items<BudgetGroup>().AsList(), (bg) => bg.CodeAndName, attributeBuilder));
            descriptors.Add(AddOptionsAttribute(mapper.GetRelatedMapper(p => p.Article).GetRelatedMapper(a => a.TenderGroup), Languages.Language.Get("LANG_TENDER_GROUP"), Languages.Language.Get("LANG_CONNECTIONS"), cache.Items<TenderGroup>().AsList(), (tg) => tg.CodeAndName, attributeBuilder));
            descriptors.Add(AddOptionsAttribute(mapper.GetRelatedMapper(p => p.EquipmentListType), Languages.Language.Get("LANG_EQUIPMENT_LIST"), Languages.Language.Get("LANG_CONNECTIONS"), cache.Items<EquipmentListType>().AsList(), (elt) => elt.Name, attributeBuilder));

            // One column is added per room group type. Each column uses the extra mapper keyed by
            // that type's Id, and its options are only the room groups of that type. If two types
            // exist, two zone columns are added.
            foreach (var groupType in cache.Items<RoomGroupType>())
            {
                var extra = mapper.GetRelatedMapper(p => p.Room).GetExtraRelatedMapper<RoomGroup>(groupType.Id);
                descriptors.Add(AddOptionsAttribute(extra, groupType.Name.ToFormattableOrEmpty(), Languages.Language.Get("LANG_ZONE"), cache.Items<RoomGroup>().Where(g => g.GroupType.Equals(groupType)).AsList(), (a) => a.Name, attributeBuilder));
            }


            // ToList takes a fixed list of the matching types before the loop adds descriptors.
            var classifications = cache.Items<ClassificationType>().Where(t => t.IsOccurrenceClassification && t.IsStatus).ToList();
            foreach (var classification in classifications)
            {
                // The property id is built from the classification Id. For example, Id 7 gives
                // "ce7_id_or_parents".
                var propertyName = $"ce{classification.Id}_id_or_parents";
                var attributeDefinition = mapper.GetPropertyRecursiveById(propertyName);

                // The proxy wraps the built descriptor so that its group name can be set to the
                // status heading. Unlike the first loop, there is no null check here.
                var property = new AttributeDescriptorProxy(attributeBuilder.GetAttributeDescriptorForAttributeDefinition(attributeDefinition)) { GroupName = Languages.Language.GetLang("LANG_STATUS") };
                descriptors.Add(property);
            }

            return descriptors;
        }
    }
}
