/*
 * Turns a map from setting keys to column names into import or update configurations for Product.
 * Each map entry except "ID" becomes an ImportConfigurationElement that pairs an import attribute
 * with a ColumnDefinition named by the entry's value. Keys prefixed "ARTICLE_" resolve through the
 * Product's Article relation, and the related article is looked up by number, name or BimId. A
 * fixed set of keys resolves to Product properties, and "dyn_" keys are rewritten and resolved by
 * id. Update configurations also get a key element built from Product.Id and the "ID" column, and
 * any unknown key throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Domain;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using JetBrains.Annotations;
using Integration.Concepts.Import.Data;

namespace Integration.Concepts.Import.ProductImporter
{
    public class ConfigurationBuilderFromVoSettings
    {
        /// <summary>
        /// Product property mapper from the factory; it turns property lambdas and ids into
        /// attribute definitions.
        /// </summary>
        private readonly IItemPropertyMapper<Product> mapper;
        /// <summary>
        /// Turns attribute definitions into import attributes, including relation lookups and the
        /// key update attribute.
        /// </summary>
        private readonly ProductImportAttributesConfiguration importAttributeBuilder;

         public ConfigurationBuilderFromVoSettings(ISqlExecuter sqlExecuter, IItemPropertyMapperFactory mapperFactory)
         {
            this.mapper = mapperFactory.Get<Product>();
            this.importAttributeBuilder = new ProductImportAttributesConfiguration(sqlExecuter);
        }

        /// <summary>
        /// "ID" entries are skipped, so an import configuration gets no key element and the map
        /// does not need an "ID" entry.
        /// </summary>
        public ImportConfiguration GetImportConfiguration([NotNull] Dictionary<string, string> attributeToColumnMap)
        {
            return new ImportConfiguration(GetConfigurationElements(attributeToColumnMap));
        }

        /// <summary>
        /// Condition: always contains the the key column!!!
        /// </summary>
        public UpdateConfiguration GetUpdateConfiguration([NotNull] Dictionary<string, string> attributeToColumnMap)
        {
            var config = new UpdateConfiguration(GetConfigurationElements(attributeToColumnMap));
            // The key attribute is built from the Product Id property together with the element
            // definitions already in config, so the elements must be built first.
            var attributeDefinition = this.importAttributeBuilder.GetKeyUpdateAttribute(mapper.GetDbProperty(p => p.Id), config.ElementAttributeDefinitions);
            // Indexing throws KeyNotFoundException when the map has no "ID" entry; {"ID":
            // "ProdId", "NAME": "Title"} yields a NAME element on column "Title" and a key element
            // on column "ProdId".
            var keyColumnDefinition = new ColumnDefinition(attributeToColumnMap["ID"]);
            var keyElement = new ImportConfigurationElement(attributeDefinition, keyColumnDefinition);
            config.SetKeyElement(keyElement);
            return config;
        }

        private IEnumerable<ImportConfigurationElement> GetConfigurationElements(Dictionary<string, string> attributeToColumnMap)
        {
            var configElements = new List<ImportConfigurationElement>();
            // Elements are added in the dictionary's enumeration order, and the first key that
            // cannot be resolved aborts the whole build.
            foreach (var map in attributeToColumnMap)
            {
                IImportAttribute attribute = null;
                // string.Equals is ordinal and case-sensitive, so "id" is not skipped; it reaches
                // GetAttributeFromVoStringId and throws there.
                if (map.Key.Equals("ID"))
                {
                    continue; //id is set explicitly
                }

                // Only the three listed ARTICLE_ keys are accepted; any other key with this prefix
                // throws rather than being tried as a product property.
                if (map.Key.StartsWith("ARTICLE_"))
                {
                    switch (map.Key)
                    {
                        case "ARTICLE_NUMBER":
                            attribute = Get<Article>(p => p.Article, a => a.Number);
                            break;
                        case "ARTICLE_NAME":
                            attribute = Get<Article>(p => p.Article, a => a.Name);
                            break;
                        case "ARTICLE_BIMID":
                            attribute = Get<Article>(p => p.Article, a => a.BimId);
                            break;
                        default:
                            throw new ArgumentException(
                                $"Unable to get related article attribute for key: '{map.Key}'");
                    }
                }
                else
                {


                    // This can throw for unknown keys, and a key that resolves to a definition
                    // still throws below when the builder yields no import attribute for it.
                    var attrDef = GetAttributeFromVoStringId(map.Key);
                    Maybe<IImportAttribute> importAttributeMaybe = this.importAttributeBuilder.Get(attrDef);
                    if (!importAttributeMaybe.HasValue)
                    {
                        throw new ArgumentException(
                            $"Unable to get improt attribute for attribute definition: '{attrDef.StringId}'");
                    }

                    attribute = importAttributeMaybe.Value;
                }

                // The map value is used as the column name unchanged.
                configElements.Add(new ImportConfigurationElement(attribute, new ColumnDefinition(map.Value)));
            }

            return configElements;
        }

        /// <summary>
        /// Resolves fixed upper-case keys to Product properties; any other key must start with
        /// "dyn_" or an ArgumentException is thrown.
        /// </summary>
        private AttributeDefinition GetAttributeFromVoStringId(string key)
        {
            switch (key)
            {
                case "NUMBER":
                    return this.mapper.GetProperty(p => p.Number);
                case "NAME":
                    return this.mapper.GetProperty(p => p.Name);
                case "MODEL":
                    return this.mapper.GetProperty(p => p.ModelNumber);
                case "MAKE":
                    return this.mapper.GetProperty(p => p.Make);
                case "COMMENT":
                    return this.mapper.GetProperty(p => p.Comment);
                case "PRICE":
                    return this.mapper.GetProperty(p => p.Price);
                case "CURRENCY":
                    return this.mapper.GetProperty(p => p.Currency);
                case "MANUFACTURER":
                    return this.mapper.GetProperty(p => p.Manufacturer);
                case "SUPPLIER":
                    return this.mapper.GetProperty(p => p.Supplier);
                default:
                    if (key.StartsWith("dyn_"))
                    {
                        // Replace rewrites every "dyn_" in the key, not only the prefix, so
                        // "dyn_a_dyn_b" becomes "offered_article_data_a_offered_article_data_b"
                        // before the recursive id lookup.
                        return this.mapper.GetPropertyRecursiveById(key.Replace("dyn_", "offered_article_data_"));
                    }

                    throw new ArgumentException($"Unable to get attribute for key: '{key}'");
            }
        }

        /// <summary>
        /// Resolves the Product relation property, then asks the builder for an attribute that
        /// finds the related item through the given string property, for example an Article by its
        /// Number.
        /// </summary>
        private IImportAttribute Get<TRel>(Expression<Func<Product, TRel>> relationPropertyLambda, Expression<Func<TRel, string>> lookupPropertyLambda) where TRel : DbParametricItem, new()
        {
            var articleRelation = this.mapper.GetProperty(relationPropertyLambda);
            return this.importAttributeBuilder.GetRelationWithCustomLookup(articleRelation, lookupPropertyLambda);
        }
    }
}
