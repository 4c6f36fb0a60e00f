/*
 * Creates the attribute configuration editing view model from services held as lazy references.
 * Create builds an attribute picker view-model factory from the given attribute manager. It then
 * passes that factory, the caller's arguments and the stored services to the view model's
 * constructor. Some services are resolved during Create, and others are handed over still lazy for
 * the view model to resolve.
 */
using System.Collections.Generic;
using Domain;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using System;
using Domain.Services;

namespace Torvoza.Galtenix.ViewModel
{
    public class AttributeConfigurationEditViewModelFactory : IAttributeConfigurationEditViewModelFactory
    {
        /// <summary>
        /// Nothing in the constructor reads Value, so building the factory resolves none of these
        /// services.
        /// </summary>
        private readonly Lazy<IItemCache> itemCache;
        private readonly Lazy<IMessageBoxService> messageBoxService;
        private readonly Lazy<ILinkedItemAttributeConfigurationProvider> currentConfigProvider;
        private readonly Lazy<Infrastructure.Preferences.IUserPreferenceService> userPreferenceService;
        private readonly Lazy<AttributeConfigurationPersister> configurationPersister;
        private readonly Lazy<AttributeConfigurationElementPersister> configurationElementPersister;
        private readonly Lazy<IUserPermission> currentUser;

        public AttributeConfigurationEditViewModelFactory(Lazy<IItemCache> itemCache,
                                                          Lazy<IMessageBoxService> messageBoxService,
                                                          Lazy<ILinkedItemAttributeConfigurationProvider> currentConfigProvider,
                                                          Lazy<Infrastructure.Preferences.IUserPreferenceService> userPreferenceService,
                                                          Lazy<AttributeConfigurationPersister> configurationPersister,
                                                          Lazy<AttributeConfigurationElementPersister> configurationElementPersister,
                                                          Lazy<IUserPermission> currentUser)
        {
            this.itemCache = itemCache;
            this.messageBoxService = messageBoxService;
            this.currentConfigProvider = currentConfigProvider;
            this.userPreferenceService = userPreferenceService;
            this.configurationPersister = configurationPersister;
            this.configurationElementPersister = configurationElementPersister;
            this.currentUser = currentUser;
        }

        /// <summary>
        /// On each call, Create resolves userPreferenceService, currentUser and both persisters
        /// through Value, while currentConfigProvider, itemCache and messageBoxService are passed
        /// still lazy. The three trailing optional arguments default to null and are forwarded
        /// unchanged.
        /// </summary>
        public AttributeConfigurationEditViewModel Create(IEnumerable<AttributeConfiguration> configurations, string selectConfigurationName, IAttributeConfigurationBuilderWrite configurationBuilder, IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, string title, bool newButtonVisible, string externalParameterName, IExternalAttributeCreator externalAttributeCreator, IEnumerable<IAttributeDefinition> invalidSyncAttributeDefinitions = null, IEnumerable<IExternalAttributeDefinition> invalidExternalAttributeDefinitions = null, string warningMessage = null)
        {

            // The attribute manager's descriptor builder feeds both the picker factory and the
            // AttributeFactory. The read-only rule provider receives the same manager, so all
            // three use one attribute source.
            var availableAttributeViewModelFactory = new EmbeddableAttributePickerViewModelFactory(new ViewFirstAttributeTreeWidgetFactory(new TreeItemViewFactory()),
                                                                                                   galtenixAttributeManager.AvailableAttributeHierarchyBuilder,
                                                                                                   galtenixAttributeManager.DescriptorBuilder,
                                                                                                   userPreferenceService.Value,
                                                                                                   new AttributeFactory(galtenixAttributeManager.DescriptorBuilder),
                                                                                                   new ImportDependentReadOnlyRuleProvider(galtenixAttributeManager));

            // Arguments go in a fixed positional order matching the view model constructor.
            // Several of them are strings, such as title and externalParameterName, so swapping
            // them still compiles without error.
            return new AttributeConfigurationEditViewModel(configurations, selectConfigurationName, configurationBuilder, externalAttributeManager, galtenixAttributeManager, title, newButtonVisible, externalParameterName, currentUser.Value, availableAttributeViewModelFactory, currentConfigProvider, itemCache, messageBoxService, configurationPersister.Value, configurationElementPersister.Value, externalAttributeCreator, invalidSyncAttributeDefinitions, invalidExternalAttributeDefinitions, warningMessage);
        }
    }
}
