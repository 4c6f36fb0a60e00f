/*
 * Builds a MultiConfigState for one sync. Retrieve loads the attribute configurations from the
 * repository and creates the attribute loader from the shared builder, the group factory and the
 * given external manager. It passes these, with the injected category provider and the caller's
 * selection, into the new state.
 */
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
	public class MultiConfigStateProvider
	{
		private readonly ICategoryConfigurationGroupFactory groupFactory;
		private readonly IItemAttributeConfigurationRepository itemAttributeConfigurationRepository;
		private readonly IItemCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider;
		/// <summary>
		/// One read builder is obtained per provider and shared by every state it creates and by
		/// their attribute loaders.
		/// </summary>
		private readonly IAttributeConfigurationBuilderRead configBuilder = ArticleAttributeConfigurationBuilder.GetBuilderRead();

		public MultiConfigStateProvider(
			IItemAttributeConfigurationRepository itemAttributeConfigurationRepository,
			IItemCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
			ICategoryConfigurationGroupFactory groupFactory)
		{
			this.itemAttributeConfigurationRepository = itemAttributeConfigurationRepository;
			this.categoryAttributeConfigurationProvider = categoryAttributeConfigurationProvider;
			this.groupFactory = groupFactory;
		}

		public MultiConfigState Retrieve(IExternalAttributeManager externalManager, Infrastructure.Syntax.Maybe<SingleSyncAttributeConfigurationSelection> configSelection)
		{
			// ToList materializes the configurations once per call, so every later enumeration by
			// the state reads the same list.
			var attributeConfigurations = itemAttributeConfigurationRepository.LoadAttributeConfigurations().ToList();
			var getAttributesImpl = new GetConfigAttributesToLoad(configBuilder, groupFactory, externalManager);
			return new MultiConfigState(categoryAttributeConfigurationProvider, externalManager, configBuilder, groupFactory, getAttributesImpl, attributeConfigurations, configSelection);
		}
	}
}
