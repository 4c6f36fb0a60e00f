/*
 * Supplies occurrence attribute configurations by passing the stored Revit external instance
 * attribute manager to the injected builder and returning what the builder yields as valid; this
 * class keeps no cache, so each load asks the builder again.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public class OccurrenceAttributeConfigurationRepository : IOccurrenceAttributeConfigurationRepository
    {
        private readonly Instance.IRevitExternalInstanceAttributeManager externalArticleAttributeManager;
        private readonly IOccurrenceAttributeConfigurationBuilder occurrenceAttributeConfigurationBuilder;

        public OccurrenceAttributeConfigurationRepository(Instance.IRevitExternalInstanceAttributeManager externalArticleAttributeManager, IOccurrenceAttributeConfigurationBuilder occurrenceAttributeConfigurationBuilder)
        {
            this.externalArticleAttributeManager = externalArticleAttributeManager;
            this.occurrenceAttributeConfigurationBuilder = occurrenceAttributeConfigurationBuilder;
        }

        public IEnumerable<IAttributeConfigurationPersisted> LoadAttributeConfigurations()
        { 
            // The builder alone decides which configurations count as valid; this repository only
            // passes its manager through.
            return occurrenceAttributeConfigurationBuilder.AllValidConfigurations(externalArticleAttributeManager);
        }
    }
}
