/*
 * Finds the single database item linked to an external item. It reads the key value from the
 * external item through the supplied function. It then filters stored items for equality on the
 * configuration's Galtenix key attribute, loading the configuration's Galtenix attributes plus the
 * builder's defaults.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class GetLinkedDbItemImp<TExternalItem, TDbItem> : ICanGetLinkedDbItem<TExternalItem,TDbItem> where TDbItem : class, IParametricItem, new()
    {
        private readonly IAttributeConfigurationPersisted configuration;
        private readonly IDbItemBuilderCommon<TDbItem> builder;
        private readonly System.Func<TExternalItem, IExternalAttributeDefinition, object> getElementKeyValue;

        public GetLinkedDbItemImp(IAttributeConfigurationPersisted configuration, IDbItemBuilderCommon<TDbItem> builder, System.Func<TExternalItem, IExternalAttributeDefinition, object> getElementKeyValue)
        {
            this.configuration = configuration;
            this.builder = builder;
            this.getElementKeyValue = getElementKeyValue;
        }

        /// <summary>
        /// Returns null rather than throwing in each of these cases: no configuration, no key
        /// element or external key definition, a value the filter cannot take, or anything other
        /// than exactly one match.
        /// </summary>
        public TDbItem GetLinkedItem(TExternalItem externalItem)
        {
            if (configuration == null)
            {
                return null;
            }

            if (configuration.KeyAttributeDefinition == null || configuration.KeyAttributeDefinition.ExternalAttributeDefinition == null)
            {
                return null;
            }

            // The filter starts with a null value so CanAssignValue can vet the key before it is
            // set.
            var filter = new DbFilterAttribute(configuration.GaltenixAttributeKeyDefinition, "=", null);
            var value = getElementKeyValue(externalItem, configuration.KeyAttributeDefinition.ExternalAttributeDefinition);
            if (!filter.CanAssignValue(value))
            {
                return null;
            }

            filter.Value = value;
            var fields = configuration.AllGaltenixDbAttributes.ToList();
            fields.AddRangeUnique(builder.GetDefaultAttributeDefinitions());
            var dbItems = builder.GetItems(fields, new List<DbFilterAttribute> { filter });

            if (dbItems.Count != 1)
            {
                return null;
            }

            return dbItems.First();
        }
    }
}
