/*
 * Keeps a lazily loaded list of the valid IFC article configurations, each wrapped in an
 * ArticleConfig, plus the one currently selected. LoadAllConfigurations builds both fields
 * together, and either getter triggers it when either field is null. ReloadConfigurations only
 * clears the fields, so the next getter call reloads. SetArticleConfiguration changes the
 * selection in memory and passes it to the builder's SetLastUsedConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Ifc.Articles;

namespace Galtenix.Client.Bim
{
	public class ArticleIfcConfigurationProvider : IArticleIfcConfigurationProvider
	{
		private readonly IAttributeConfigurationBuilderWrite configurationBuilder;
		/// <summary>
		/// Invoked on each load, so every reload asks the factory for an external attribute manager
		/// again.
		/// </summary>
		private readonly Func<IfcExternalArticleAttributeManager> getExternalAttributeManager;
		private IList<IHaveArticleConfiguration> allConfigurations;
		private IHaveArticleConfiguration selectedConfiguration;

		public ArticleIfcConfigurationProvider(ArticleAttributeConfigurationBuilder configurationBuilder, Func<IfcExternalArticleAttributeManager> getExternalAttributeManager)
		{
			this.configurationBuilder = configurationBuilder;
			this.getExternalAttributeManager = getExternalAttributeManager;
		}

		public void ReloadConfigurations()
		{
			allConfigurations = null;
			selectedConfiguration = null;
		}

		public IEnumerable<IHaveArticleConfiguration> GetAllArticleConfigurations()
		{
			// When no configuration can be selected, for example because none are valid,
			// selectedConfiguration stays null and every call loads again.
			if (allConfigurations == null || selectedConfiguration == null)
				LoadAllConfigurations();

			return allConfigurations;
		}

		public IHaveArticleConfiguration GetArticleConfiguration()
		{
			if (allConfigurations == null || selectedConfiguration == null)
				LoadAllConfigurations();

			return selectedConfiguration;
		}

		public void SetArticleConfiguration(IHaveArticleConfiguration articleConfiguration)
		{
			selectedConfiguration = articleConfiguration;
			// The wrapped Configuration must be an IAttributeConfigurationPersisted, otherwise the
			// cast throws InvalidCastException after the in-memory selection has already changed.
			configurationBuilder.SetLastUsedConfiguration((IAttributeConfigurationPersisted)articleConfiguration.Configuration);
		}

		private void LoadAllConfigurations()
		{
			allConfigurations = null;
			selectedConfiguration = null;
			var validConfigurations = LoadValidConfigurations(configurationBuilder, getExternalAttributeManager());
			// Only configurations whose HasApplicableToLimitation is false are candidates for
			// preselection, and the first one the builder returns wins.
			var configToSelect = configurationBuilder.GetLastUsedOrDefaultBaseConfigurations(validConfigurations.Where(config => config.HasApplicableToLimitation == false)).FirstOrDefault();
			allConfigurations = validConfigurations.Select(c => new ArticleConfig { Configuration = c }).Cast<IHaveArticleConfiguration>().ToList();
			// Matched by the wrapped reference, so the selection is null if the builder's choice
			// is not one of the loaded instances.
			selectedConfiguration = allConfigurations.FirstOrDefault(config => config.Configuration == configToSelect);
		}

		private IList<IAttributeConfigurationPersisted> LoadValidConfigurations(IAttributeConfigurationBuilderWrite builder, IExternalAttributeManager attributeManager)
		{
			var baseConfigurations = builder.AllConfigurations(attributeManager);
			// A failed validation yields an empty list rather than null.
			return !builder.TryGetAllValidConfigurations(attributeManager, out var validConfigurations, baseConfigurations) ? new List<IAttributeConfigurationPersisted>() : validConfigurations;
		}
	}
}
