/*
 * Runs the same lazy load-and-select cycle as the article provider, but returns the persisted
 * configurations directly instead of wrapping them. Subclasses supply the concrete builder and the
 * factory for the external attribute manager. The getters load when either cached field is null,
 * and ReloadConfigurations clears both so the next getter call reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Ifc;
using Integration.Ifc.Configuration;

namespace Galtenix.Client.Bim
{
	public abstract class IfcConfigurationManager : IIfcConfigurationManager
	{
		private readonly IAttributeConfigurationBuilderWrite configurationBuilder;
		private readonly Func<IfcExternalAttributeManager> getExternalAttributeManager;
		private IList<IAttributeConfiguration> allConfigurations;
		private IAttributeConfiguration selectedConfiguration;

		protected IfcConfigurationManager(IAttributeConfigurationBuilderWrite configurationBuilder, Func<IfcExternalAttributeManager> getExternalAttributeManager)
		{
			this.configurationBuilder = configurationBuilder;
			this.getExternalAttributeManager = getExternalAttributeManager;
		}

		public void ReloadConfigurations()
		{
			allConfigurations = null;
			selectedConfiguration = null;
		}

		public IEnumerable<IAttributeConfiguration> GetAllConfigurations()
		{
			// A null selection after loading, such as when the valid list is empty, makes each
			// later call reload.
			if (allConfigurations == null || selectedConfiguration == null)
				LoadAllConfigurations();

			return allConfigurations;
		}

		public IAttributeConfiguration GetConfiguration()
		{
			if (allConfigurations == null || selectedConfiguration == null)
				LoadAllConfigurations();

			return selectedConfiguration;
		}

		public void SetConfiguration(IAttributeConfiguration config)
		{
			selectedConfiguration = config;
			// Throws InvalidCastException for a configuration that is not
			// IAttributeConfigurationPersisted, after selectedConfiguration has already been
			// replaced.
			configurationBuilder.SetLastUsedConfiguration((IAttributeConfigurationPersisted)config);
		}

		private void LoadAllConfigurations()
		{
			allConfigurations = null;
			selectedConfiguration = null;
			var validConfigurations = LoadValidConfigurations(configurationBuilder, getExternalAttributeManager());
			// Preselection considers only configurations whose HasApplicableToLimitation is false
			// and takes the first candidate the builder returns.
			var configToSelect = configurationBuilder.GetLastUsedOrDefaultBaseConfigurations(validConfigurations.Where(config => config.HasApplicableToLimitation == false)).FirstOrDefault();
			allConfigurations = validConfigurations.Cast<IAttributeConfiguration>().ToList();
			selectedConfiguration = validConfigurations.FirstOrDefault(config => config == configToSelect);
		}

		private IList<IAttributeConfigurationPersisted> LoadValidConfigurations(IAttributeConfigurationBuilderWrite builder, IExternalAttributeManager attributeManager)
		{
			var baseConfigurations = builder.AllConfigurations(attributeManager);
			// When validation fails the list is empty, so GetAllConfigurations yields no items and
			// GetConfiguration returns null.
			return !builder.TryGetAllValidConfigurations(attributeManager, out var validConfigurations, baseConfigurations) ? new List<IAttributeConfigurationPersisted>() : validConfigurations;
		}
	}
}
