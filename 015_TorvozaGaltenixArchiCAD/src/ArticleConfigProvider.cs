/*
 * Supplies the current article attribute configuration. It builds a read builder for the current
 * project and lists the configurations known to the injected attribute manager. It then drops any
 * configuration with an applicability limitation and picks a last-used or default base
 * configuration.
 */
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.ArchiCAD
{
	public class ArticleConfigProvider : IArticleConfigProvider
	{
		public ArticleConfigProvider(AcExternalArticleAttributeManager attributeManager)
		{
			AttributeManager = attributeManager;
		}

		public IExternalAttributeManager AttributeManager { get; }

		public IAttributeConfigurationExtended GetCurrentConfig()
		{
			var attributeManager =

				new ArticleConfigurationAttributeDefinitionManager(new ArticleConfigurationAttributeTranslator());

			var builder = ObjectAttributeConfigurationBuilder.GetBuilderRead(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance, attributeManager);

			var configurations = builder.AllConfigurations(AttributeManager).Where(config => !config.HasApplicableToLimitation);

			// First() throws if no configuration survives the filter.
			return builder.GetLastUsedOrDefaultBaseConfigurations(configurations).First();
		}
	}
}
