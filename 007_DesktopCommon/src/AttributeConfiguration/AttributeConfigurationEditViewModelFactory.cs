/*
 * Creates attribute-configuration editor view models and builds a new embedded attribute picker
 * for each call from the attribute manager passed in. The services are held as Lazy wrappers, so
 * building the factory creates none of them. Create reads the permission, preference and both
 * persister wrappers, which creates those services on first use. The cache, message-box and
 * configuration-provider wrappers are handed to the view model unresolved, so the editor decides
 * when they are created.
 */
using System.Collections.Generic;
using System;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Frontend.WPF.Services;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.AttributePicker;
using Infrastructure.Preferences;

namespace Desktop.Common.AttributeConfiguration
{
    public class AttributeConfigurationEditViewModelFactory: IAttributeConfigurationEditViewModelFactory
    {
        /// <summary>
        /// Each dependency is wrapped in Lazy. Whether and when a service is actually built depends
        /// on Create or on the view model it receives.
        /// </summary>
        private readonly Lazy<IItemCache> itemCache;
        private readonly Lazy<IMessageBoxService> messageBoxService;
        private readonly Lazy<ILinkedItemAttributeConfigurationProvider> currentConfigProvider;
        private readonly Lazy<IUserPreferenceService> userPreferenceService;
        private readonly Lazy<AttributeConfigurationPersister> configurationPersister;
        private readonly Lazy<AttributeConfigurationElementPersister> configurationElementPersister;
        private readonly Lazy<IUserPermission> currentUser;

        public AttributeConfigurationEditViewModelFactory(Lazy<IItemCache> itemCache,
            Lazy<IMessageBoxService> messageBoxService,
            Lazy<ILinkedItemAttributeConfigurationProvider> currentConfigProvider,
            Lazy<IUserPreferenceService> userPreferenceService,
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
        /// The picker factory, tree widget factory, attribute factory and read-only rule provider
        /// are created anew on each call. All of them are derived from the second attribute
        /// manager's hierarchy and descriptor builders, so each editor gets its own picker objects.
        /// The trailing optional arguments default to null and are forwarded unchanged.
        /// </summary>
        public AttributeConfigurationEditViewModel Create(IEnumerable<global::Integration.Concepts.Configurations.AttributeConfiguration> configurations, string selectConfigurationName, IAttributeConfigurationBuilderWrite configurationBuilder, 
            IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, string title, bool newButtonVisible, string externalParameterName, 
            IExternalAttributeCreator externalAttributeCreator, IEnumerable<IAttributeDefinition> invalidSyncAttributeDefinitions = null, IEnumerable<IExternalAttributeDefinition> invalidExternalAttributeDefinitions = null, String warningMessage = null)
        {
            // currentUser.Value is read here, so the permission service is created at the first
            // Create call and not at factory construction. The same applies to the preference
            // service and the two persisters.
            return new AttributeConfigurationEditViewModel(configurations, selectConfigurationName, configurationBuilder, externalAttributeManager, galtenixAttributeManager, title, newButtonVisible, externalParameterName, currentUser.Value,
                new EmbeddableAttributePickerViewModelFactory(new ViewFirstAttributeTreeWidgetFactory(new TreeItemViewFactory()), galtenixAttributeManager.AvailableAttributeHierarchyBuilder,
                galtenixAttributeManager.DescriptorBuilder, userPreferenceService.Value, new AttributeFactory(galtenixAttributeManager.DescriptorBuilder), new ImportDependentReadOnlyRuleProvider(galtenixAttributeManager)), currentConfigProvider, itemCache, 
                messageBoxService, configurationPersister.Value, configurationElementPersister.Value, externalAttributeCreator, invalidSyncAttributeDefinitions, invalidExternalAttributeDefinitions, warningMessage);
        }
    }
}
