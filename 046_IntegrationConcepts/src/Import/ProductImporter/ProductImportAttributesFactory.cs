/*
 * Supplies the import attributes for products: a key attribute built from the product Id, grouped
 * regular attributes, and dynamic attributes taken from the property mapper. BuildCustom registers
 * lookup attributes keyed by their ordinal StringId. These cover article number, name and BimId,
 * supplier and manufacturer name and Id, responsibility code, and one classification code per
 * status type. The group builders then fetch these attributes back from CustomImportAttributes by
 * the same StringIds. Properties with no custom entry fall back to BasicImportAttributeProvider,
 * and properties that resolve to nothing are left out of their group.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import.ValueConverters;

namespace Integration.Concepts.Import.ProductImporter
{
    /// <summary>
    /// Combines the currency handling of ProductImportAttributesFactoryBase with product-specific
    /// lookup attributes and Excel grouping.
    /// </summary>
    public class ProductImportAttributesFactory : ProductImportAttributesFactoryBase, IExcelAttributeProvider
    {
        /// <summary>
        /// Source of the status types iterated in BuildCustom and BuildProductStatusGroup, and of
        /// the writable responsibilities offered as lookup options.
        /// </summary>
        private readonly IProductPropertyMapperSettings productPropertyMapperSettings;
        private readonly Infrastructure.Data.ISqlExecuter sqlExecuter;
        /// <summary>
        /// Resolves each attribute definition to a descriptor whose Label and
        /// ExtendedLabelNoGroupContext become the short and long labels of the import attributes.
        /// </summary>
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<Product> descriptorBuilder;
        private readonly ImportAttributeUtils utils;
        /// <summary>
        /// The same mapper instance is passed to the base class, so both resolve identical
        /// attribute definitions and StringIds.
        /// </summary>
        private readonly IItemPropertyMapper<Product> propertyMapper;
        private readonly IItemCache itemCache;

        public ProductImportAttributesFactory(
            ImportAttributeUtils utils,
            IItemPropertyMapper<Product> propertyMapper,
            IProductPropertyMapperSettings productPropertyMapperSettings,
            Infrastructure.Data.ISqlExecuter sqlExecuter,
            IItemCache itemCache,
            IItemPropertyMapperAttributeDescriptorBuilder<Product> descriptorBuilder) : base(propertyMapper, itemCache)
        {
            this.utils = utils;
            this.productPropertyMapperSettings = productPropertyMapperSettings;
            this.sqlExecuter = sqlExecuter;
            this.descriptorBuilder = descriptorBuilder;
            this.propertyMapper = propertyMapper;
            this.itemCache = itemCache;
        }

        /// <summary>
        /// Always reports dynamic data, so callers can expect GetDynamicDataAttributesToUpdate to
        /// contribute attributes.
        /// </summary>
        public bool ContainsDynamicData => true;

        /// <summary>
        /// Rows are matched to existing products through the product Id alone;
        /// attributesToLoadEntitiesWith is forwarded unchanged to utils and may be null.
        /// </summary>
        public IEnumerable<IImportAttribute> GetAttributesToUseAsKeyForUpdate(IEnumerable<AttributeDefinition> attributesToLoadEntitiesWith = null)
        {
            var idDef = propertyMapper.GetDbProperty(product => product.Id);
            // The key attribute is labelled with the localized product caption, the Id
            // definition's label format, and the Id descriptor's extended label.
            var importAttribute = utils.GetKeyUpdateAttribute<Product>(idDef, attributesToLoadEntitiesWith, Languages.Language.Get("LANG_PRODUCT"),
                idDef.LabelFormat,
                descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(idDef).ExtendedLabelNoGroupContext.ToFormattable());
            // Always a single-element list, since products have exactly one key attribute here.
            return new List<IImportAttribute> { importAttribute };
        }

        /// <summary>
        /// Groups are returned in a fixed order: general, status, prices, connections.
        /// </summary>
        public IEnumerable<ImportAttributesGroup> GetRegularAttributesToUpdate()
        {
            // The general group is added even when it has no rows.
            var result = new List<ImportAttributesGroup> { BuildProductGeneralGroup() };
            var productStatusGroup = BuildProductStatusGroup();
            // An empty status group appears when StatusTypes is empty, and it is dropped here
            // rather than shown.
            if (productStatusGroup.Rows.Any())
            {
                result.Add(productStatusGroup);
            }

            var pricesGroup = BuildPricesGroup();
            // The prices group is empty when neither Price nor Currency resolves to an attribute,
            // for example when the mapper returns null for both.
            if (pricesGroup.Rows.Any())
            {
                result.Add(pricesGroup);
            }

            var connectionGroup = BuildConnectionGroup();
            if (connectionGroup.Rows.Any())
            {
                result.Add(connectionGroup);
            }

            return result;
        }

        public IEnumerable<ImportAttributesGroup> GetDynamicDataAttributesToUpdate()
        {
            // Only properties flagged by IsDynGui count as dynamic; the factory itself is passed
            // on so utils can use it as the IExcelAttributeProvider.
            var productDynamicAttributes = propertyMapper.GetAllProperties().Where(a => a.IsDynGui()).ToList();
            return utils.GetDynamicDataAttributesToUpdate<Product>(productDynamicAttributes, this);
        }

        /// <summary>
        /// Every attribute is stored under the StringId of the definition it displays, and the
        /// group builders later index CustomImportAttributes by exactly these keys. Dictionary.Add
        /// throws on a repeated StringId, so two definitions sharing one StringId make the build
        /// fail.
        /// </summary>
        protected override IReadOnlyDictionary<string, IImportAttribute> BuildCustom()
        {
            var result = new Dictionary<string, IImportAttribute>(System.StringComparer.Ordinal);

            // Article
            CreateArticleNumberImportAttribute(result);
            CreateArticleNameImportAttribute(result);
            CreateArticleBimIdImportAttribute(result);

            // Supplier
            var firmDef = propertyMapper.GetPropertyForRelation(product => product.Supplier);
            var namAttr = propertyMapper.GetProperty(product => product.Supplier.Name);
            var supplierNameDescriptor = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(namAttr);

            // A cell holding a supplier name is resolved to a Firm through sqlExecuter by
            // comparing against Firm.Name.
            var supplierNameImportAttribute = new GenericItemByLookupImportAttribute<Firm, string>(firmDef, supplier => supplier.Name, sqlExecuter)
            {
                LabelShort = supplierNameDescriptor.Label,
                LabelLong = supplierNameDescriptor.ExtendedLabelNoGroupContext,
                StringId = namAttr.StringId
            };
            result.Add(namAttr.StringId, supplierNameImportAttribute);

            var idAttr = propertyMapper.GetProperty(product => product.Supplier.Id);
            var supplierIdDescriptor = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(idAttr);
            // Same relation as the name attribute, but matched on the integer Firm.Id, so either
            // column can set the supplier.
            var supplierIdImportAttribute = new GenericItemByLookupImportAttribute<Firm, int>(firmDef, supplier => supplier.Id, sqlExecuter)
            {
                LabelShort = supplierIdDescriptor.Label,
                LabelLong = supplierIdDescriptor.ExtendedLabelNoGroupContext
            };
            // Assigned after the initializer rather than inside it; the resulting StringId is the
            // same as for the other attributes.
            supplierIdImportAttribute.StringId = idAttr.StringId;
            result.Add(idAttr.StringId, supplierIdImportAttribute);

            // Manufacturer
            var manufactorDef = propertyMapper.GetPropertyForRelation(product => product.Manufacturer);
            var manufactorNameAttr = propertyMapper.GetProperty(product => product.Manufacturer.Name);
            var manufactorNameDescriptor = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(manufactorNameAttr);

            // Manufacturer uses its own relation definition but the same Firm lookup as the
            // supplier, so one firm can be picked in either role.
            var manufactorNameImportAttribute = new GenericItemByLookupImportAttribute<Firm, string>(manufactorDef, manufacturer => manufacturer.Name, sqlExecuter)
            {
                LabelShort = manufactorNameDescriptor.Label,
                LabelLong = manufactorNameDescriptor.ExtendedLabelNoGroupContext,
                StringId = manufactorNameAttr.StringId
            };
            result.Add(manufactorNameAttr.StringId, manufactorNameImportAttribute);

            var manufactorIdAttr = propertyMapper.GetProperty(product => product.Manufacturer.Id);
            var manufactorIdDescriptor = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(manufactorIdAttr);

            var manufactorIdImportAttribute = new GenericItemByLookupImportAttribute<Firm, int>(manufactorDef, manufacturer => manufacturer.Id, sqlExecuter)
            {
                LabelShort = manufactorIdDescriptor.Label,
                LabelLong = manufactorIdDescriptor.ExtendedLabelNoGroupContext,
                StringId = manufactorIdAttr.StringId
            };
            result.Add(manufactorIdAttr.StringId, manufactorIdImportAttribute);

            // Responsability
            var responsibilityCodeAttr = propertyMapper.GetProperty(product => product.Responsibility.Code);
            var responsibilityCodeDescriptor = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(responsibilityCodeAttr);
            var responsabilityDef = propertyMapper.GetPropertyForRelation(product => product.Responsibility);
            // Options come from a delegate, so the writable responsibilities for the current user
            // are re-read each time the options are requested instead of being captured once.
            // Default entries are filtered out, and each remaining option is identified by its
            // Code.
            var responsibilityImportAttribute = new GenericItemByLookupOptionsImportAttribute<Responsibility>(
                responsabilityDef,
                () => productPropertyMapperSettings.WritableResponsibilitiesForCurrentUser.Where(responsibility => responsibility != default(Responsibility)),
                 (responsibility => responsibility.Code),
                true)
            {
                LabelShort = responsibilityCodeDescriptor.Label,
                LabelLong = responsibilityCodeDescriptor.ExtendedLabelNoGroupContext,
                StringId = responsibilityCodeAttr.StringId
            };
            result.Add(responsibilityCodeAttr.StringId, responsibilityImportAttribute);


            // Each status type gets its own classification attribute keyed by the StringId of that
            // type's Code property. BuildProductStatusGroup resolves the same keys in the same
            // order, so the two loops must stay in step.
            foreach (var type in productPropertyMapperSettings.StatusTypes)
            {
                var attribute = propertyMapper.GetExtraRelatedMapper<ClassificationEntry>(type).GetProperty(e => e.Code);
                var attributeLabelDescriptor = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(attribute);

                var statusImportAttribute = new ProductClassificationFromCodeImportAttribute(type, propertyMapper, sqlExecuter)
                {
                    LabelShort = attributeLabelDescriptor.Label,
                    LabelLong = attributeLabelDescriptor.ExtendedLabelNoGroupContext,
                    StringId = attribute.StringId
                };

                result.Add(attribute.StringId, statusImportAttribute);
            }

            return result;
        }

        /// <summary>
        /// Called from the base Build while the currency attribute is created, so the currency
        /// label matches the extended labels used by the other attributes.
        /// </summary>
        protected override string GetCurrencyLongLabel(AttributeDefinition def)
        {
            return descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(def).ExtendedLabelNoGroupContext;
        }

        private ImportAttributesGroup BuildPricesGroup()
        {
            var attributes = new List<ImportAttributesRow>();
            AddIfExists(propertyMapper.GetProperty(product => product.Price), attributes);
            AddIfExists(propertyMapper.GetProperty(product => product.Currency), attributes);
            // Currency is normally served from the base class's CurrencyImportAttribute, provided
            // it is present among the custom attributes, rather than from the basic provider.
            return new ImportAttributesGroup(Languages.Language.GetLang("LANG_PRICES"), attributes);
        }

        /// <summary>
        /// Article number, name and BimId all set the same Article relation and differ only in the
        /// matched column.
        /// </summary>
        private void CreateArticleNumberImportAttribute(Dictionary<string, IImportAttribute> result)
        {
            var articleNumberAttribute = propertyMapper.GetProperty(product => product.Article.Number);
            var articleNumberImportAttribute = new GenericItemByLookupImportAttribute<Article, string>(propertyMapper.GetProperty(product => product.Article), article => article.Number, sqlExecuter)
            {
                LabelShort = articleNumberAttribute.Label,
                LabelLong = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(articleNumberAttribute).ExtendedLabelNoGroupContext,
                StringId = articleNumberAttribute.StringId
            };
            result.Add(articleNumberAttribute.StringId, articleNumberImportAttribute);
        }

        private void CreateArticleNameImportAttribute(Dictionary<string, IImportAttribute> result)
        {
            var articleNameAttribute = propertyMapper.GetProperty(product => product.Article.Name);
            var articleIdImportAttribute = new GenericItemByLookupImportAttribute<Article, string>(propertyMapper.GetProperty(product => product.Article), article => article.Name, sqlExecuter)
            {
                LabelShort = articleNameAttribute.Label,
                LabelLong = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(articleNameAttribute).ExtendedLabelNoGroupContext,
                StringId = articleNameAttribute.StringId
            };
            result.Add(articleNameAttribute.StringId, articleIdImportAttribute);
        }

        private void CreateArticleBimIdImportAttribute(Dictionary<string, IImportAttribute> result)
        {
            var articleBimIdAttribute = propertyMapper.GetProperty(product => product.Article.BimId);
            var articleBimIdImportAttribute = new GenericItemByLookupImportAttribute<Article, string>(propertyMapper.GetProperty(product => product.Article), article => article.BimId, sqlExecuter)
            {
                LabelShort = articleBimIdAttribute.Label,
                LabelLong = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(articleBimIdAttribute).ExtendedLabelNoGroupContext,
                StringId = articleBimIdAttribute.StringId
            };
            result.Add(articleBimIdAttribute.StringId, articleBimIdImportAttribute);
        }

        private ImportAttributesGroup BuildProductStatusGroup()
        {
            var rows = productPropertyMapperSettings.StatusTypes.Select(type =>
             {
                 var attributeDefinition = propertyMapper.GetExtraRelatedMapper<ClassificationEntry>(type).GetProperty(e => e.Code);
                 // Unlike GetForRow, this indexes without a ContainsKey check, so it relies on
                 // BuildCustom having registered every status type's StringId.
                 return new ImportAttributesRow(CustomImportAttributes[attributeDefinition.StringId]);
             }).ToList();
            return new ImportAttributesGroup(Languages.Language.GetLang("LANG_STATUS"), rows);
        }

        private ImportAttributesGroup BuildProductGeneralGroup()
        {
            var attributes = new List<ImportAttributesRow>();
            AddIfExists(propertyMapper.GetProperty(product => product.Number), attributes);
            AddIfExists(propertyMapper.GetProperty(product => product.Name), attributes);
            AddIfExists(propertyMapper.GetProperty(product => product.ModelNumber), attributes);
            AddIfExists(propertyMapper.GetProperty(product => product.Make), attributes);
            AddIfExists(propertyMapper.GetProperty(product => product.Comment), attributes);
            return new ImportAttributesGroup(Languages.Language.GetLang("LANG_GENERAL_MARKS"), attributes);
        }

        private ImportAttributesGroup BuildConnectionGroup()
        {
            // Four fixed rows, each grouping the alternative ways of setting one relation:
            // article, supplier, manufacturer, responsibility. Every key used here is added in
            // BuildCustom.
            var rows = new List<ImportAttributesRow>
            {
                new ImportAttributesRow(new List<IImportAttribute>
                {
                    CustomImportAttributes[propertyMapper.GetProperty(product => product.Article.Number).StringId],
                    CustomImportAttributes[propertyMapper.GetProperty(product => product.Article.Name).StringId],
                    CustomImportAttributes[propertyMapper.GetProperty(product => product.Article.BimId).StringId]
                }),
                new ImportAttributesRow(new List<IImportAttribute>
                {
                    CustomImportAttributes[propertyMapper.GetProperty(product => product.Supplier.Id).StringId],
                    CustomImportAttributes[propertyMapper.GetProperty(product => product.Supplier.Name).StringId]
                }),
                new ImportAttributesRow(new List<IImportAttribute>
                {
                    CustomImportAttributes[propertyMapper.GetProperty(product => product.Manufacturer.Id).StringId],
                    CustomImportAttributes[propertyMapper.GetProperty(product => product.Manufacturer.Name).StringId]
                }),
                new ImportAttributesRow(new List<IImportAttribute>
                {
                    CustomImportAttributes[propertyMapper.GetProperty(product => product.Responsibility.Code).StringId],
                }),
            };
            return new ImportAttributesGroup(Languages.Language.GetLang("LANG_CONNECTIONS"), rows);
        }

        /// <summary>
        /// Resolution order: null definition gives null, then a custom attribute, then the basic
        /// attribute for the definition.
        /// </summary>
        private IImportAttribute GetForRow(AttributeDefinition definition)
        {
            if (definition == null)
            {
                return null;
            }

            if (CustomImportAttributes.ContainsKey(definition.StringId))
            {
                return CustomImportAttributes[definition.StringId];
            }

            return BasicImportAttributeProvider.GetBasicImportAttributeFor(definition);
        }

        /// <summary>
        /// Skips properties that produce no attribute, so a group holds only the fields that
        /// actually resolved.
        /// </summary>
        private void AddIfExists(AttributeDefinition attribute, IList<ImportAttributesRow> rows)
        {
            var importAttribute = GetForRow(attribute);
            if (importAttribute != null)
            {
                rows.Add(new ImportAttributesRow(importAttribute));
            }
        }
    }
}
