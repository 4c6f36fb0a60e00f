/*
 * Supplies the stored occurrence attribute configurations by asking the configuration builder for
 * every valid configuration, using the Revit instance attribute manager it was given.
 */
using System.Collections.Generic;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;

namespace Torvoza.Galtenix.Addins.Syncing {
	public class OccurrenceAttributeConfigurationRepository : IOccurrenceAttributeConfigurationRepository {
		private readonly IRevitExternalInstanceAttributeManager externalArticleAttributeManager;
		private readonly IOccurrenceAttributeConfigurationBuilder occurrenceAttributeConfigurationBuilder;

		public OccurrenceAttributeConfigurationRepository(IRevitExternalInstanceAttributeManager externalArticleAttributeManager, IOccurrenceAttributeConfigurationBuilder occurrenceAttributeConfigurationBuilder) {
			this.externalArticleAttributeManager = externalArticleAttributeManager;
			this.occurrenceAttributeConfigurationBuilder = occurrenceAttributeConfigurationBuilder;
		}

		public IEnumerable<IAttributeConfigurationPersisted> LoadAttributeConfigurations() {
			// The builder is queried anew on each call, with the attribute manager passed through
			// unchanged.
			return occurrenceAttributeConfigurationBuilder.AllValidConfigurations(externalArticleAttributeManager);
		}
	}
}
