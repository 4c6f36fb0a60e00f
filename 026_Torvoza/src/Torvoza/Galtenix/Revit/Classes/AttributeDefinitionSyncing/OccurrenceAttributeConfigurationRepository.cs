/*
 * Supplies occurrence attribute configurations by returning whatever the builder's
 * AllValidConfigurations produces for the Revit instance attribute manager.
 */
using Integration.Concepts.Configurations;
using Domain;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public class OccurrenceAttributeConfigurationRepository : IOccurrenceAttributeConfigurationRepository
    {
        /// <summary>
        /// The manager is passed unchanged to the builder on every load.
        /// </summary>
        private readonly IRevitExternalInstanceAttributeManager externalArticleAttributeManager;
        private readonly IOccurrenceAttributeConfigurationBuilder occurrenceAttributeConfigurationBuilder;
        public OccurrenceAttributeConfigurationRepository(
            IRevitExternalInstanceAttributeManager externalArticleAttributeManager, 
            IOccurrenceAttributeConfigurationBuilder occurrenceAttributeConfigurationBuilder)
        {
            this.externalArticleAttributeManager = externalArticleAttributeManager;
            this.occurrenceAttributeConfigurationBuilder = occurrenceAttributeConfigurationBuilder;
        }

        public IEnumerable<IAttributeConfigurationPersisted> LoadAttributeConfigurations()
        {
            // This repository keeps no copy of the result; each call asks the builder again.
            return occurrenceAttributeConfigurationBuilder.AllValidConfigurations(externalArticleAttributeManager);
        }
    }
}
