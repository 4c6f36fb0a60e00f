/*
 * Turns a map from settings keys to column names into product import and update configurations.
 * Each key except ID becomes one of two things: an article relation looked up by number, name or
 * BIM id, or a product property, either fixed or a dyn_ dynamic field. Its import attribute comes
 * from ProductImportAttributesConfiguration. Update configurations also get a key element on the
 * product Id, bound to the ID column, and its loader is told which attributes the other elements
 * update. Unknown keys throw ArgumentException.
 */
namespace Integration.Concepts.Import.ProductImporter {
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;
    using Domain;
    using Data;
    using Infrastructure.Syntax;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    public sealed class ProductConfigurationBuilderFromVoSettings {
        private readonly IItemPropertyMapper<Product> mapper;
        /// <summary>
        /// This one instance serves both the ordinary attributes (Get) and the key and relation
        /// attributes needed for updates.
        /// </summary>
        private readonly ProductImportAttributesConfiguration importAttributeFactoryForUpdate;

        public ProductConfigurationBuilderFromVoSettings(ISqlExecuter sqlExecuter, IItemPropertyMapperFactory mapperFactory) {
            this.mapper = mapperFactory.Get<Product>();
            this.importAttributeFactoryForUpdate = new ProductImportAttributesConfiguration(sqlExecuter);
        }

        public ImportConfiguration GetImportConfiguration(Dictionary<string, string> attributeToColumnMap) {
            return new ImportConfiguration(this.GetConfigurationElements(attributeToColumnMap));
        }

        public UpdateConfiguration GetUpdateConfiguration(Dictionary<string, string> attributeToColumnMap) {
            // The elements are built before the key because the key attribute needs their
            // attribute definitions to know what to load.
            var configuration = new UpdateConfiguration(this.GetConfigurationElements(attributeToColumnMap));

            // An "ID" entry is required; without it the dictionary indexer throws
            // KeyNotFoundException.
            var keyElement = new ImportConfigurationElement(this.importAttributeFactoryForUpdate.GetKeyUpdateAttribute(this.mapper.GetDbProperty((Product p) => p.Id), configuration.ElementAttributeDefinitions), new ColumnDefinition(attributeToColumnMap["ID"]));

            configuration.SetKeyElement(keyElement);
            return configuration;
        }

        private IEnumerable<ImportConfigurationElement> GetConfigurationElements(Dictionary<string, string> attributeToColumnMap) {
            var elements = new List<ImportConfigurationElement>();

            foreach (var attribute in attributeToColumnMap) {
                // ID serves only as the update key, so in an import configuration it is ignored
                // entirely.
                if (attribute.Key.Equals("ID", StringComparison.Ordinal)) {
                    continue;
                }

                IImportAttribute importAttribute;

                // Article keys go through GetRelationWithCustomLookup, because the plain Get
                // throws for the article relation.
                if(attribute.Key.StartsWith("ARTICLE_", StringComparison.Ordinal)) {
                    switch (attribute.Key) {
                        case "ARTICLE_NUMBER":
                            importAttribute = this.Get((Product p) => p.Article, (Article a) => a.Number);
                            break;
                        case "ARTICLE_NAME":
                            importAttribute = this.Get((Product p) => p.Article, (Article a) => a.Name);
                            break;
                        case "ARTICLE_BIMID":
                            importAttribute = this.Get((Product p) => p.Article, (Article a) => a.BimId);
                            break;
                        default:
                            // Any other ARTICLE_ key, such as ARTICLE_CODE, is rejected rather
                            // than treated as a product property.
                            throw new ArgumentException("Unable to get related article attribute for key: '" + attribute.Key + "'");
                    }
                } else {
                    var definition = this.GetAttributeFromVoStringId(attribute.Key);
                    var importAttributeMaybe = this.importAttributeFactoryForUpdate.Get(definition);

                    // A definition with no import attribute aborts the whole configuration.
                    if (!importAttributeMaybe.HasValue) {
                        throw new ArgumentException("Unable to get import attribute for attribute definition: '" + definition.StringId + "'");
                    }

                    importAttribute = importAttributeMaybe.Value;
                }

                // Each element pairs the attribute with the column name taken from the map value.
                elements.Add(new ImportConfigurationElement(importAttribute, new ColumnDefinition(attribute.Value)));
            }

            return elements;
        }

        /// <summary>
        /// Keys are matched case-sensitively, so "number" falls to the default branch and throws.
        /// </summary>
        private AttributeDefinition GetAttributeFromVoStringId(string key) {
            switch (key) {
                case "NUMBER":
                    return this.mapper.GetProperty((Product p) => p.Number);
                case "NAME":
                    return this.mapper.GetProperty((Product p) => p.Name);
                case "MODEL":
                    return this.mapper.GetProperty((Product p) => p.ModelNumber);
                case "MAKE":
                    return this.mapper.GetProperty((Product p) => p.Make);
                case "COMMENT":
                    return this.mapper.GetProperty((Product p) => p.Comment);
                case "PRICE":
                    return this.mapper.GetProperty((Product p) => p.Price);
                case "CURRENCY":
                    return this.mapper.GetProperty((Product p) => p.Currency);
                case "MANUFACTURER":
                    return this.mapper.GetProperty((Product p) => p.Manufacturer);
                case "SUPPLIER":
                    return this.mapper.GetProperty((Product p) => p.Supplier);
                default:
                    if (key.StartsWith("dyn_", StringComparison.Ordinal)) {
                        // Example: dyn_color becomes offered_article_data_color, which is then
                        // looked up recursively by id.
                        return this.mapper.GetPropertyRecursiveById(key.Replace("dyn_", "offered_article_data_"));
                    }

                    throw new ArgumentException("Unable to get attribute for key: '" + key + "'");
            }
        }

        /// <summary>
        /// Gets the product's relation definition, for example Article, and asks the factory for a
        /// relation attribute matched on the given property of the related item.
        /// </summary>
        private IImportAttribute Get<TRel>(Expression<Func<Product, TRel>> relationPropertyLambda, Expression<Func<TRel, string>> lookupPropertyLambda) where TRel : DbParametricItem, new() {
            var definition = this.mapper.GetProperty(relationPropertyLambda);
            return this.importAttributeFactoryForUpdate.GetRelationWithCustomLookup(definition, lookupPropertyLambda);
        }
    }
}
