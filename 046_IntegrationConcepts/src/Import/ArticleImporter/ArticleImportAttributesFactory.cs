/*
 * Builds the import attributes for the article fields that are resolved by code rather than copied
 * as plain values. Build keys each attribute by the StringId of the mapped code property. Budget
 * group and responsibility codes are looked up among the cached items of that type. One
 * classification attribute is added for each cached classification type flagged as an item
 * classification.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Infrastructure.ORM;
using Infrastructure.Data;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace Integration.Concepts.Import.ArticleImporter
{
    public sealed class ArticleImportAttributesFactory : ImportAttributesFactoryBase<Article>
    {
        private readonly IItemPropertyMapper<Article> propertyMapper;
        private readonly IItemCache cache;
        private readonly ISqlExecuter sqlExecuter;

        public ArticleImportAttributesFactory(IItemPropertyMapper<Article> propertyMapper, IItemCache cache, ISqlExecuter sqlExecuter)
        {
            this.propertyMapper = propertyMapper;
            this.cache = cache;
            this.sqlExecuter = sqlExecuter;
        }

        protected override IReadOnlyDictionary<string, IImportAttribute> Build()
        {
            // Keys are compared ordinally, so StringIds must match in exact case; Add throws
            // ArgumentException if two attributes produce the same StringId.
            Dictionary<string, IImportAttribute> attributeDictionary = new Dictionary<string, IImportAttribute>(System.StringComparer.Ordinal);

            IImportAttribute attributeBudgetGroup = GetRelationImportAttribute(article => article.BudgetGroup, budgetGroup => budgetGroup.Code, cache.Items<BudgetGroup>());
            attributeDictionary.Add(propertyMapper.GetProperty(article => article.BudgetGroup.Code).StringId, attributeBudgetGroup);

            IImportAttribute attributeResponsible = GetRelationImportAttribute(article => article.Responsibility, responsibility => responsibility.Code, cache.Items<Responsibility>());
            attributeDictionary.Add(propertyMapper.GetProperty(article => article.Responsibility.Code).StringId, attributeResponsible);

            // There is one entry per flagged classification type, each keyed through that type's
            // own related mapper, so the entries for different types stay apart in the dictionary.
            foreach (var classificationType in cache.Items<ClassificationType>().Where(t=>t.IsItemClassification))
            {
                var attributeDefinition = propertyMapper.GetExtraRelatedMapper<Article, ClassificationEntry>(classificationType)
                .GetProperty(e => e.Code);
                var attribute = new ArticleClassificationFromCodeImportAttribute(classificationType, propertyMapper, sqlExecuter);
                attributeDictionary.Add(attributeDefinition.StringId, attribute);
            }
            return attributeDictionary;
        }

        private IImportAttribute GetRelationImportAttribute<TRelatedItem>(System.Linq.Expressions.Expression<System.Func<Article, TRelatedItem>> relationExpression, System.Func<TRelatedItem, string> lookupProperty, IEnumerable<TRelatedItem> validOptions)
            where TRelatedItem : DbParametricItem, new()
        {
            // The relation property comes from the mapper. The valid options are supplied lazily
            // through a lambda over the captured sequence, and lookupProperty picks the code each
            // option is compared by.
            return new GenericItemByLookupOptionsImportAttribute<TRelatedItem>(propertyMapper.GetPropertyForRelation(relationExpression), () => validOptions, lookupProperty, true);
        }
    }
}
