/*
 * Declares the contract for a factory that builds an AttributeConfigurationEditViewModel. It takes
 * the configurations, the name of the one to select, a configuration builder, managers for
 * external and local attribute definitions, an external attribute creator, and display options.
 */
namespace Desktop.Common.AttributeConfiguration
{
	using System.Collections.Generic;
	using Integration.Concepts;
	using Integration.Concepts.Configurations;
	using Integration.Concepts.Syncing;
	using Infrastructure.ORM;

	public interface IAttributeConfigurationEditViewModelFactory
	{
		/// <summary>
		/// The last three parameters default to null, so a caller with no invalid definitions or
		/// warning can leave them out, and the implementation then receives null for them.
		/// </summary>
		AttributeConfigurationEditViewModel Create(IEnumerable<AttributeConfiguration> configurations, string selectConfigurationName, IAttributeConfigurationBuilderWrite configurationBuilder, IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, string title, bool newButtonVisible, string externalSystemName, IExternalAttributeCreator externalAttributeCreator, IEnumerable<IAttributeDefinition> invalidSyncAttributeDefinitions = null, IEnumerable<IExternalAttributeDefinition> invalidExternalAttributeDefinitions = null, string warningMessage = null);
	}
}
