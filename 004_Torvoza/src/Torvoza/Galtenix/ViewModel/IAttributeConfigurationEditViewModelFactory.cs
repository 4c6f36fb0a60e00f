/*
 * Creates the view model for editing attribute configurations. It takes the configurations, the
 * name to select, the write builder, both attribute managers, a title, the new-button visibility,
 * and the external system name and creator. Invalid sync and external attribute definitions and a
 * warning message are optional.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ViewModel
{
	public interface IAttributeConfigurationEditViewModelFactory
	{
		AttributeConfigurationEditViewModel Create(
			IEnumerable<AttributeConfiguration> configurations,
			string selectConfigurationName,
			IAttributeConfigurationBuilderWrite configurationBuilder,
			IExternalAttributeManager externalAttributeManager,
			IConfigurationAttributeDefinitionManager galtenixAttributeManager, string title, bool newButtonVisible,
			string externalSystemName, IExternalAttributeCreator externalAttributeCreator, IEnumerable<IAttributeDefinition> invalidSyncAttributeDefinitions = null, IEnumerable<IExternalAttributeDefinition> invalidExternalAttributeDefinitions = null,
			string warningMessage = null);
	}
}
