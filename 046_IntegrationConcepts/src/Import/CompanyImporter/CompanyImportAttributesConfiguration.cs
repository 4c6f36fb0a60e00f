/*
 * Supplies company (Firm) import attributes, including the key attribute used when updating
 * existing companies. GetKeyUpdateAttribute builds a loader that fetches a Firm by key together
 * with the attributes being updated. It wraps that loader in a not-null validator and an
 * id-to-item converter. Get swaps in a name lookup for the parent attribute and otherwise falls
 * back to basic attributes. GetRelationWithCustomLookup accepts only the parent relation.
 */
using Domain;
namespace Integration.Concepts.Import.CompanyImporter {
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
    /// Use this class to add special attribute configuration for company importer
    /// </summary>
    public sealed class CompanyImportAttributesConfiguration : IImportAttributeFactoryForUpdate {
        private readonly ISqlExecuter sqlExecuter;

        public CompanyImportAttributesConfiguration(ISqlExecuter sqlExecuter) {
            this.sqlExecuter = sqlExecuter;
        }

        public ImportAttribute GetKeyUpdateAttribute(DbAttributeDefinition keyDef, IEnumerable<AttributeDefinition> attributesToUpdate) {
            var mapper = new DbItemMapperBuilderBase<Firm>(DbItemMapperManager.GetInstance<Firm>(), this.sqlExecuter);
            var itemLoader = new ItemLoader<Firm>(keyDef, mapper, attributesToUpdate);

            // An empty key fails the not-null validator; the converter also receives the localized
            // company label.
            return new ImportAttribute(keyDef, new IsNotNullValidator(keyDef.Label), new IdToItemConverter<Firm>(keyDef, itemLoader, Language.GetLang("LANG_COMPANY")));
        }

        public Maybe<IImportAttribute> Get(AttributeDefinition definition) {
            // The comparison is exact and case-sensitive. The parent is resolved by matching the
            // cell value against Firm.Name, and a Firm factory is passed along.
            if (definition.StringId == "parent_id_name") {
                System.Linq.Expressions.Expression<Func<Firm, string>> lookupProperty = f => f.Name;
                return new GenericItemByLookupImportAttribute<Firm, string>(definition, lookupProperty, this.sqlExecuter, () => new Firm());
            }

            return new SimpleImportAttributeProvider().GetBasicImportAttributeFor(definition);
        }

        public IImportAttribute GetRelationWithCustomLookup<TRelated, TLookupPropertyDataType>(AttributeDefinition relationAttribute, System.Linq.Expressions.Expression<Func<TRelated, TLookupPropertyDataType>> lookupPropertyLambda) where TRelated : DbParametricItem, new() {
            if (relationAttribute.StringId == "parent_id_prop") {
                return new GenericItemByLookupImportAttribute<TRelated, TLookupPropertyDataType>(relationAttribute, lookupPropertyLambda, this.sqlExecuter);
            }

            // Any relation other than parent_id_prop throws, so callers may request only that one.
            throw new ArgumentException("Not supported relation with override lookup value");
        }
    }
}
