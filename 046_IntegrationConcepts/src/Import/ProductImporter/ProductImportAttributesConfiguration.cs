/*
 * Supplies product import attributes and the key attribute for product updates.
 * GetKeyUpdateAttribute wraps a Product loader in a not-null validator and an id-to-item
 * converter. Get maps manufacturer and supplier to firms found by name, refuses the article
 * relation, and otherwise falls back to basic attributes. The article relation can only be
 * obtained through GetRelationWithCustomLookup, with an explicit lookup property.
 */
using Domain;
namespace Integration.Concepts.Import.ProductImporter {
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.Syntax;
    using Validators;
    using ValueConverters;
    using System;
    using System.Collections.Generic;
    using Torvoza.Galtenix.Language;

    /// <summary>
    /// Use this class to add special attribute configuration for product importer
    /// </summary>
    public sealed class ProductImportAttributesConfiguration : IImportAttributeFactoryForUpdate {
        private readonly ISqlExecuter sqlExecuter;

        public ProductImportAttributesConfiguration(ISqlExecuter sqlExecuter) {
            this.sqlExecuter = sqlExecuter;
        }

        public ImportAttribute GetKeyUpdateAttribute(DbAttributeDefinition keyDef, IEnumerable<AttributeDefinition> attributesToUpdate) {
            var prodMapper = new DbItemMapperBuilderBase<Product>(DbItemMapperManager.GetInstance<Product>(), this.sqlExecuter);
            // The loader receives the attributes being updated along with the key definition.
            var itemLoader = new ItemLoader<Product>(keyDef, prodMapper, attributesToUpdate);

            return new ImportAttribute(keyDef, new IsNotNullValidator(keyDef.Label), new IdToItemConverter<Product>(keyDef, itemLoader, Language.GetLang("LANG_PRODUCT")));
        }

        public Maybe<IImportAttribute> Get(AttributeDefinition definition) {
            if (definition.StringId == "article_id_prop") {
                // The article relation has no default lookup, so it throws here instead of falling
                // back to a basic attribute.
                throw new ArgumentException("Must specify a lookup value");
            }

            if (definition.StringId == "manufacturer_id_prop" || definition.StringId == "supplier_id_prop") {
                System.Linq.Expressions.Expression<Func<Firm, string>> lookupProperty = f => f.Name;
                // Both relations use the same lookup: the cell value is compared with Firm.Name.
                return new GenericItemByLookupImportAttribute<Firm, string>(definition, lookupProperty, this.sqlExecuter, () => new Firm());
            }

            return new SimpleImportAttributeProvider().GetBasicImportAttributeFor(definition);
        }

        public IImportAttribute GetRelationWithCustomLookup<TRelated, TLookupPropertyDataType>(AttributeDefinition relationAttribute, System.Linq.Expressions.Expression<Func<TRelated, TLookupPropertyDataType>> lookupPropertyLambda) where TRelated : DbParametricItem, new() {
            if (relationAttribute.StringId == "article_id_prop") {
                // Unlike the firm lookups in Get, no item factory is passed here.
                return new GenericItemByLookupImportAttribute<TRelated, TLookupPropertyDataType>(relationAttribute, lookupPropertyLambda, this.sqlExecuter);
            }

            // Only article is allowed here; for example, manufacturer_id_prop with a custom lookup
            // throws.
            throw new ArgumentException("Not supported relation with override lookup value");
        }
    }
}
