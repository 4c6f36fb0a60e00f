/*
 * Finds the one database item whose Galtenix key attribute equals the external item's key value,
 * using the key pair from the configuration. It returns null when there is no key pair, when the
 * external value cannot be assigned to the Galtenix key, or when the query does not return exactly
 * one item.
 */
namespace Integration.Concepts
{
    using System.Collections.Generic;
    using System.Linq;

    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    using Integration.Concepts.Model;

    public sealed class GetLinkedDbItem<TExternalItem, TDbItem> : IGetLinkedDbItem<TExternalItem, TDbItem>
        where TExternalItem : IExternalItem
        where TDbItem : class, IParametricItem, new()
    {
        private readonly IAttributeConfigurationExtended configuration;
        private readonly IDbItemBuilder<TDbItem> builder;

        public GetLinkedDbItem(IAttributeConfigurationExtended configuration, IDbItemBuilder<TDbItem> builder)
        {
            this.configuration = configuration;
            this.builder = builder;
        }

        public TDbItem GetLinkedItem(TExternalItem externalItem)
        {
            if (configuration?.KeyAttributeDefinition?.ExternalAttributeDefinition == null)
                return default(TDbItem);

            var externalKeyValue = externalItem.GetElementValue(configuration.KeyAttributeDefinition.ExternalAttributeDefinition).Value;

            // The check comes first so a value of the wrong type never reaches the database
            // filter.
            var isValidValue = configuration.GaltenixAttributeKeyDefinition.CanAssignData(externalKeyValue, out _);

            if (!isValidValue)
                return default(TDbItem);

            var filter = new DbFilterAttribute(configuration.GaltenixAttributeKeyDefinition, "=", externalKeyValue);
            var allAttrs = configuration.AllGaltenixDbAttributes.ToList();
            // The builder's default attributes are added without repeats, so the loaded item
            // carries them along with every configured attribute.
            allAttrs.AddRangeUnique(builder.GetDefaultAttributeDefinitions());

            var result = builder.GetItems(allAttrs, new List<DbFilterAttribute> { filter });

            // No match and an ambiguous match of two or more items are both treated as not linked.
            if (result.Count != 1)
                return default(TDbItem);

            return result.First();
        }
    }
}
