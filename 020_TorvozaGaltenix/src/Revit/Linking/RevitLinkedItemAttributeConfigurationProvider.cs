/*
 * Chooses the attribute configuration for a Revit element linked to a Galtenix item. Elements
 * without a category are dispatched by kind. Rooms and spaces are split by whether the linked item
 * is a Room or a RoomTemplate, areas get a single default, and systems are resolved by their
 * discipline. Category owners that are instances go to a freshly created occurrence selector;
 * other category owners get the merged configuration of the multi-config state built from the
 * article attribute manager. Dependencies held as Func are invoked on every call, while Lazy ones
 * are created on first use.
 */
using System;
using Galtenix.Components;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.ArticleSync;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.Extensions;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.Linking
{
    internal class RevitLinkedItemAttributeConfigurationProvider : ILinkedItemAttributeConfigurationProvider
    {
        private readonly IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider;
        /// <summary>
        /// Called on every lookup for an element without a category, to get the current command
        /// data that is passed to the default provider.
        /// </summary>
        private readonly GetCurrentRevitCommandData getRevitCommandData;

        private readonly Func<IRevitExternalArticleAttributeManager> getExternalArticleAttributeManager;
        private readonly Func<SystemConfigProvider> getSystemConfigProvider;
        private readonly Lazy<MultiConfigStateProvider> multiConfigStateProvider;
        private readonly Lazy<MergedOccurrenceConfigurationSelectorFactory> occurrenceConfigSelector;

        private readonly IMessenger messenger;

        public RevitLinkedItemAttributeConfigurationProvider(IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
                                                             GetCurrentRevitCommandData getRevitCommandData, 
                                                             Func<IRevitExternalArticleAttributeManager> getExternalArticleAttributeManager,
                                                             Func<SystemConfigProvider> getSystemConfigProvider, 
                                                             Lazy<MultiConfigStateProvider> multiConfigStateProvider,
                                                             IMessenger messenger,
                                                             Lazy<MergedOccurrenceConfigurationSelectorFactory> occurrenceConfigSelector)
        {
            this.defaultAttributeConfigurationProvider = defaultAttributeConfigurationProvider;
            this.getRevitCommandData = getRevitCommandData;
            this.getExternalArticleAttributeManager = getExternalArticleAttributeManager;
            this.getSystemConfigProvider = getSystemConfigProvider;
            this.multiConfigStateProvider = multiConfigStateProvider;
            this.messenger = messenger;
            this.occurrenceConfigSelector = occurrenceConfigSelector;
        }

        public IAttributeConfiguration GetAttributeConfigurationForItem(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            // This check decides the whole path: a category owner never reaches the room, space,
            // area or system checks.
            if (!(linkedItem.ExternalElement is IHaveCategory))
            {
                return GetAttributeConfigForNonCategoryObjects(linkedItem);
            }

            return GetAttributeConfigForCategoryOwner(linkedItem);
        }

        public void ClearCachedDefaultConfigIfSet(Type unused)
        {
            // The type argument is not used; the only effect is a content pane refresh event.
            messenger.Publish(new ForceRefreshContentPaneEvent());
        }

        private IAttributeConfigurationExtended GetAttributeConfigForNonCategoryObjects(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            var cmdData = getRevitCommandData();

            // Room and space checks need both the element kind and the linked item type. A room or
            // space whose linked item is neither a Room nor a RoomTemplate continues on to the
            // area and system checks.
            if (linkedItem.ExternalElement.IsRevitRoom()
                && linkedItem.GaltenixItem is Room)
            {
                return defaultAttributeConfigurationProvider.GetCurrentRoomAttributeConfiguration(cmdData);
            }
            if (linkedItem.ExternalElement.IsRevitRoom()
                && linkedItem.GaltenixItem is RoomTemplate)
            {
                return defaultAttributeConfigurationProvider.GetCurrentStandardRoomAttributeConfiguration(cmdData); 
            }

            if (linkedItem.ExternalElement.IsRevitSpace()
                && linkedItem.GaltenixItem is Room)
            {
                return defaultAttributeConfigurationProvider.GetCurrentSpaceAttributeConfiguration(cmdData);
            }
            if (linkedItem.ExternalElement.IsRevitSpace()
                && linkedItem.GaltenixItem is RoomTemplate)
            {
                return defaultAttributeConfigurationProvider.GetCurrentSpaceStandardRoomAttributeConfiguration(cmdData);
            }

            if (linkedItem.ExternalElement.IsRevitArea())
            {
                return defaultAttributeConfigurationProvider.GetCurrentAreaAttributeConfiguration(cmdData);
            }
            if (linkedItem.ExternalElement.IsRevitSystem())
            {
                var system = (RevitSystem)linkedItem.ExternalElement;
                var systemConfigProvider = getSystemConfigProvider();
                // The system configuration provider is obtained anew on each call and picks the
                // configuration from the system's discipline alone.
                return systemConfigProvider.GetApplicableTo(system.Discipline);
            }

            // Any element that matches none of the checks above ends here, and its underlying
            // Revit type is named in the message.
            throw new NotSupportedException($"Unable to understand type {linkedItem.ExternalElement.GetUnderlayingRevitType()}");
        }

        private IAttributeConfigurationExtended GetAttributeConfigForCategoryOwner(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            var categoryOwner = (IHaveCategory)linkedItem.ExternalElement;

            if (categoryOwner is RevitInstance occurrence)
            {
                // A new selector is created from the factory for each instance lookup rather than
                // being reused.
                var occurrenceConfigSelector = this.occurrenceConfigSelector.Value.Create();

                return occurrenceConfigSelector.GetAttributeConfigurationForSyncing(occurrence);
            }

            var attributeManager = getExternalArticleAttributeManager();
            // Nothing is supplied for the single-sync selection, so the state is retrieved for the
            // attribute manager alone before the configuration is merged for this category owner.
            var state = multiConfigStateProvider.Value.Retrieve(attributeManager, Maybe<SingleSyncAttributeConfigurationSelection>.Nothing);

            return state.GetMergedConfig(categoryOwner);
        }
    }
}
