/*
 * Builds the article search column descriptors in a fixed order. First come the standard article
 * properties, then the price properties when the user may see prices, then three option lists
 * filled from the item cache. Last comes one descriptor per cached item classification type, with
 * status types before the others. Properties come from PropertyMapper and become descriptors
 * through the builder returned by CreateAttributeDescriptor. The cache and userPermission are read
 * on every call, so the result reflects their state at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;
using Languages;

namespace Domain.Services
{
    public class ArticleSearchAttributeBuilder : SearchAttributeBuilderBase<Article>
    {
        private readonly IItemCache cache;
        private readonly IUserPermission userPermission;

        public ArticleSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory, IItemCache cache, IUserPermission userPermission)
            : base(itemPropertyMapperFactory)
        {
            this.cache = cache;
            this.userPermission = userPermission;
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            IItemPropertyMapper<Article> buf = PropertyMapper;
            IItemPropertyMapperAttributeDescriptorBuilder<Article> b = CreateAttributeDescriptor();
            var result = new List<IAttributeDescriptor>();
            // The order of this list is the order of the leading descriptors in the result.
            List<AttributeDefinition> tempAttributesList = new List<AttributeDefinition>
            {
                buf.GetPropertyRecursiveById("level_id_or_parents"),
                buf.GetProperty(a => a.Number),
                buf.GetProperty(a => a.Name),
                buf.GetProperty(a => a.BimId),
                buf.GetProperty(a => a.PriceReference),
                buf.GetProperty(a => a.ToBeModeled),
                buf.GetProperty(a => a.Ase),
                buf.GetProperty(a => a.Note),
                buf.GetPropertyRecursiveById(ArticlePropertyMapper.OccurrencesInRoomOrTemplatePropertyId),
                buf.GetPropertyRecursiveById(ArticlePropertyMapper.OccurrencesInTemplatePropertyId)
            };

            // Price and PriceComment are appended after the standard properties only when
            // CanSeePrice is true, so users without that permission get no price columns.
            if (this.userPermission.CanSeePrice)
            {
                tempAttributesList.AddRangeUnique(new[] { buf.GetProperty(a => a.Price), buf.GetProperty(a => a.PriceComment) });
            }

            foreach (var stdProperty in tempAttributesList)
            {
                var descriptor = b.GetAttributeDescriptorForAttributeDefinition(stdProperty);
                if (stdProperty != null)
                {
                    result.Add(descriptor);
                }
            }
            // Each option attribute is filled from the full cached list of its type and labelled
            // by CodeAndName. All three go under the LANG_CONNECTIONS group, after the property
            // descriptors.
            result.Add(AddOptionsAttribute<Article, Responsibility>(buf.GetRelatedMapper(a => a.Responsibility), Language.Get("LANG_RESPONSIBILITY"), Language.Get("LANG_CONNECTIONS"), this.cache.Items<Responsibility>().AsList(), r => r.CodeAndName, b));
            result.Add(AddOptionsAttribute<Article, BudgetGroup>(buf.GetRelatedMapper(a => a.BudgetGroup), Language.Get("LANG_BUDGETGROUP"), Language.Get("LANG_CONNECTIONS"), this.cache.Items<BudgetGroup>().AsList(), bg => bg.CodeAndName, b));
            result.Add(AddOptionsAttribute<Article, TenderGroup>(buf.GetRelatedMapper(a => a.TenderGroup), Language.Get("LANG_TENDER_GROUP"), Language.Get("LANG_CONNECTIONS"), this.cache.Items<TenderGroup>().AsList(), tg => tg.CodeAndName, b));
            // Item classification types are split on IsStatus: status types are handled here and
            // the rest in the loop below, so each item classification type yields exactly one
            // descriptor.
            var statusElements = this.cache.Items<ClassificationType>().Where(t => t.IsItemClassification && t.IsStatus).ToList();
            foreach (var statusElement in statusElements)
            {
                // The property id is built from the type id, so Id 7 gives "ce7_id_or_parents".
                var itemId = $"ce{statusElement.Id}_id_or_parents";
                var statusProperty = buf.GetPropertyRecursiveById(itemId);
                // The descriptor is wrapped in a proxy so that its GroupName can be set to the
                // status group.
                var convertedDescriptor = new AttributeDescriptorProxy(b.GetAttributeDescriptorForAttributeDefinition(statusProperty)) { GroupName = Language.GetLang("LANG_STATUS") };
                result.Add(convertedDescriptor);
            }

            var classificationElements = this.cache.Items<ClassificationType>().Where(t => t.IsItemClassification && !t.IsStatus).ToList();
            foreach (var classificationElement in classificationElements)
            {
                var itemId = $"ce{classificationElement.Id}_id_or_parents";
                var classificationProperty = buf.GetPropertyRecursiveById(itemId);
                // Same lookup as for status types, but the descriptor is grouped under
                // LANG_CLASSIFICATION.
                var convertedDescriptor = new AttributeDescriptorProxy(b.GetAttributeDescriptorForAttributeDefinition(classificationProperty)) { GroupName = Language.GetLang("LANG_CLASSIFICATION") };
                result.Add(convertedDescriptor);
            }
            return result;
        }
    }
}
