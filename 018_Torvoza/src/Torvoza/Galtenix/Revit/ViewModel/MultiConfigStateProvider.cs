/*
 * Creates a MultiConfigState for one sync. Retrieve loads all attribute configurations from the
 * repository and builds an attribute loader for the given external manager. It hands both, along
 * with the user's optional selection, to the new state.
 */
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Integration.Concepts;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class MultiConfigStateProvider
    {
        private readonly ICategoryConfigurationGroupFactory groupFactory;
        private readonly IItemAttributeConfigurationRepository itemAttributeConfigurationRepository;
        private readonly IItemCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider;
        /// <summary>
        /// One builder instance is shared by every state this provider returns.
        /// </summary>
        private readonly IAttributeConfigurationBuilder configBuilder = new ArticleAttributeConfigurationBuilder();

        public MultiConfigStateProvider(IItemAttributeConfigurationRepository itemAttributeConfigurationRepository, IItemCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider, ICategoryConfigurationGroupFactory groupFactory)
	    {
            this.itemAttributeConfigurationRepository = itemAttributeConfigurationRepository;
            this.categoryAttributeConfigurationProvider = categoryAttributeConfigurationProvider;
            this.groupFactory = groupFactory;
	    }

        public MultiConfigState Retrieve(IExternalAttributeManager externalManager, Maybe<SingleSyncAttributeConfigurationSelection> configSelection)
        {
            // Materialised with ToList, so repeated enumeration by the state and its helpers
            // reuses one loaded list.
            var attributeConfigurations = itemAttributeConfigurationRepository.LoadAttributeConfigurations().ToList();

            // The loader gets its own new builder rather than the shared field, and it is tied to
            // this call's external manager.
            var getAttributesImpl = new GetConfigAttributesToLoadImpl(new ArticleAttributeConfigurationBuilder(), groupFactory, externalManager);
            
            return new MultiConfigState(categoryAttributeConfigurationProvider, externalManager, configBuilder, groupFactory, getAttributesImpl, attributeConfigurations, configSelection);
        }
    }
}
