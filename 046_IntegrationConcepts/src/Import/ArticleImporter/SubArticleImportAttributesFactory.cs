/*
 * Supplies import attributes for sub-article links, where each end, Parent and Sub, is resolved by
 * looking up an Article through its number, name, BIM id or price reference. The constructor fills
 * importAttributeMap with these eight lookup attributes once. Get serves them by StringId and
 * falls back to the basic attribute provider for every other definition. The only group offered
 * for update lists the Parent and Sub rows followed by the quantity fields. No key attributes and
 * no dynamic-data attributes are offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Data;
using Languages;

namespace Integration.Concepts.Import.ArticleImporter
{
    public class SubArticleImportAttributesFactory : IImportAttributeFactory<SubArticle>, IExcelAttributeProvider
    {
        private readonly IItemPropertyMapper<SubArticle> propertyMapper;
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<SubArticle> descriptorBuilder;
        private readonly ISqlExecuter sqlExecuter;

        public SubArticleImportAttributesFactory(IItemPropertyMapper<SubArticle> propertyMapper, IItemPropertyMapperAttributeDescriptorBuilder<SubArticle> descriptorBuilder, ISqlExecuter sqlExecuter)
        {
            this.propertyMapper = propertyMapper;
            this.descriptorBuilder = descriptorBuilder;
            this.sqlExecuter = sqlExecuter;
            // This must run in the constructor, because Get and BuildGeneralGroup read
            // importAttributeMap and would hit a null map if it were built later.
            BuildParentAndSubImportAttributes();
        }

        /// <summary>
        /// Holds only the eight Parent/Sub lookup attributes, keyed ordinally by the StringId of
        /// the SubArticle property path, such as Parent.Number.
        /// </summary>
        private Dictionary<string, IImportAttribute> importAttributeMap;

        public bool ContainsDynamicData => false;

        private void BuildParentAndSubImportAttributes()
        {
            importAttributeMap = new Dictionary<string, IImportAttribute>(StringComparer.Ordinal);
            // All four Parent attributes write through this one Parent relation property; they
            // differ only in which Article field the imported value is looked up by.
            var relationParent = propertyMapper.GetProperty(sub => sub.Parent);
            AddImportAttribute(sub => sub.Parent.Number, relationParent, article => article.Number);
            AddImportAttribute(sub => sub.Parent.Name, relationParent, article => article.Name);
            AddImportAttribute(sub => sub.Parent.BimId, relationParent, article => article.BimId);
            AddImportAttribute(sub => sub.Parent.PriceReference, relationParent, article => article.PriceReference);

            var relationSub = propertyMapper.GetProperty(sub => sub.Sub);
            AddImportAttribute(sub => sub.Sub.Number, relationSub, article => article.Number);
            AddImportAttribute(sub => sub.Sub.Name, relationSub, article => article.Name);
            AddImportAttribute(sub => sub.Sub.BimId, relationSub, article => article.BimId);
            AddImportAttribute(sub => sub.Sub.PriceReference, relationSub, article => article.PriceReference);
        }

        /// <summary>
        /// lambda names the SubArticle property whose label and StringId the attribute takes.
        /// relationProperty is where the found Article is set, and lookupValue is the Article field
        /// compared with the imported string. Add throws if two lambdas map to the same StringId.
        /// </summary>
        private void AddImportAttribute(Expression<Func<SubArticle, string>> lambda, AttributeDefinition relationProperty, Expression<Func<Article, string>> lookupValue)
        {
            var attribute = propertyMapper.GetProperty(lambda);
            var importAttribute = new GenericItemByLookupImportAttribute<Article, string>(relationProperty, lookupValue, sqlExecuter)
            {
                LabelShort = attribute.Label,
                LabelLong = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(attribute).ExtendedLabelNoGroupContext,
                StringId = attribute.StringId
            };
            importAttributeMap.Add(attribute.StringId, importAttribute);
        }

        public IImportAttribute Get(IAttributeDefinition definition)
        {
            // A null definition yields null, which lets AddIfExists skip properties the mapper
            // does not provide.
            if (definition == null)
            {
                return null;
            }
            // A definition whose StringId is one of the eight lookup keys gets the
            // relation-resolving attribute instead of a plain value attribute.
            if (importAttributeMap.TryGetValue(definition.StringId, out IImportAttribute attribute))
            {
                return attribute;
            }
            return BasicImportAttributeProvider.GetBasicImportAttributeFor(definition);
        }

        public IEnumerable<IImportAttribute> GetAttributesToUseAsKeyForUpdate(IEnumerable<AttributeDefinition> attributesToLoadEntitiesWith = null)
        {
            // The argument is ignored and the sequence is always empty, so no attribute serves as
            // a key for matching existing sub-articles.
            return Enumerable.Empty<IImportAttribute>();
        }

        public IEnumerable<ImportAttributesGroup> GetRegularAttributesToUpdate()
        {
            return new List<ImportAttributesGroup> { BuildGeneralGroup() };
        }

        public IEnumerable<ImportAttributesGroup> GetDynamicDataAttributesToUpdate()
        {
            return Enumerable.Empty<ImportAttributesGroup>();
        }

        /// <summary>
        /// Row order fixes the group's order: Parent lookups first, then Sub lookups, then Quantity
        /// and CalculateQuantity.
        /// </summary>
        private ImportAttributesGroup BuildGeneralGroup()
        {
            List<ImportAttributesRow> attributes;
            {
                // The indexer throws KeyNotFoundException for any key that
                // BuildParentAndSubImportAttributes did not add, so these eight paths must stay in
                // step with that method. Both rows pass true in the same position where
                // AddIfExists passes isMandatoryOnImport.
                attributes = new List<ImportAttributesRow>
                {
                    new ImportAttributesRow(new List<IImportAttribute> { importAttributeMap[propertyMapper.GetProperty(sub => sub.Parent.Number).StringId], importAttributeMap[propertyMapper.GetProperty(sub => sub.Parent.Name).StringId], importAttributeMap[propertyMapper.GetProperty(sub => sub.Parent.BimId).StringId], importAttributeMap[propertyMapper.GetProperty(sub => sub.Parent.PriceReference).StringId] }, true),
                    new ImportAttributesRow(new List<IImportAttribute> { importAttributeMap[propertyMapper.GetProperty(sub => sub.Sub.Number).StringId], importAttributeMap[propertyMapper.GetProperty(sub => sub.Sub.Name).StringId], importAttributeMap[propertyMapper.GetProperty(sub => sub.Sub.BimId).StringId], importAttributeMap[propertyMapper.GetProperty(sub => sub.Sub.PriceReference).StringId] }, true)
                };
            }

            // The quantity fields come through Get, so they use the basic provider's attribute and
            // are left out whenever Get returns null.
            AddIfExists(propertyMapper.GetProperty(sub => sub.Quantity), attributes);
            AddIfExists(propertyMapper.GetProperty(sub => sub.CalculateQuantity), attributes);

            return new ImportAttributesGroup(Language.GetLang("LANG_GENERAL"), attributes);
        }

        /// <summary>
        /// Rows added here default to not mandatory on import, unlike the two lookup rows above.
        /// </summary>
        private void AddIfExists(AttributeDefinition attribute, ICollection<ImportAttributesRow> rows, bool isMandatoryOnImport = false)
        {
            var importAttribute = Get(attribute);
            if (importAttribute != null)
            {
                rows.Add(new ImportAttributesRow(importAttribute, isMandatoryOnImport));
            }
        }
    }
}
