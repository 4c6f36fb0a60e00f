/*
 * Chooses the attribute configuration that applies to a linked item by branching on the kind of
 * external Revit element. Elements without IHaveCategory are matched as room, space, area or
 * system. They get a configuration from the default provider or the system config provider, based
 * on the current Revit command data. Elements with a category get an occurrence-sync configuration
 * when they are a RevitInstance, and otherwise a merged configuration from the multi-config state.
 * Non-category elements that match none of these raise NotSupportedException.
 */
using System;
using AddIns.Frontend.WPF.Panel;
using Galtenix.Components;
using Frontend.Infrastructure.Notification;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure.ORM;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.ArticleSync;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.Extensions;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Domain;
using Occurrence = Domain.Occurrence;

namespace Torvoza.Galtenix.Revit.Linking
{
    class RevitLinkedItemAttributeConfigurationProvider : ILinkedItemAttributeConfigurationProvider
    {
        private readonly IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider;
        /// <summary>
        /// These getters are delegates, so command data, the article attribute manager and the
        /// system config provider are obtained anew on each lookup rather than captured at
        /// construction.
        /// </summary>
        private readonly GetCurrentRevitCommandData getRevitCommandData;
        private readonly Func<IRevitExternalArticleAttributeManager> getExternalArticleAttributeManager;
        private readonly Func<SystemConfigProvider> getSystemConfigProvider;
        private readonly Lazy<MultiConfigStateProvider> multiConfigStateProvider;
        private readonly IMessenger messenger;
        private readonly Lazy<MergedOccurrenceConfigurationSelectorFactory> occurrenceConfigSelector;

        public RevitLinkedItemAttributeConfigurationProvider(
            IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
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

        /// <summary>
        /// Dispatches on the category check alone. The category path handles every IHaveCategory
        /// element, and the other path either returns a configuration or throws.
        /// </summary>
        public IAttributeConfiguration GetAttributeConfigurationForItem(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            if (!(linkedItem.ExternalElement is IHaveCategory))
            {
                return GetAttributeConfigForNonCategoryObjects(linkedItem);
            }
            return GetAttributeConfigForCategoryOwner(linkedItem);
     
        }

        /// <summary>
        /// Publishes a content-pane refresh request whatever type is passed.
        /// </summary>
        public void ClearCachedDefaultConfigIfSet(Type unused)
        {
            messenger.Publish(new ForceRefreshContentPaneEvent());
        }

        private IAttributeConfigurationExtended GetAttributeConfigForNonCategoryObjects(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            var currentCommandData = getRevitCommandData();
            // A room linked to a Room returns the room configuration, and one linked to a
            // RoomTemplate returns the standard-room configuration. Any other Galtenix item leaves
            // the switch without returning and falls through to the later checks. If none of those
            // match, it ends in the exception below.
            if (linkedItem.ExternalElement.IsRevitRoom())
            {
                switch (linkedItem.GaltenixItem)
                {
                    case Room _:
                        return defaultAttributeConfigurationProvider.GetCurrentRoomAttributeConfiguration(currentCommandData);
                    case RoomTemplate _:
                        return defaultAttributeConfigurationProvider.GetCurrentStandardRoomAttributeConfiguration(currentCommandData);
                    
                }
            }
            
            // Spaces reuse the Room and RoomTemplate domain types but map to the space-specific
            // configurations. Unmatched items fall through in the same way.
            if(linkedItem.ExternalElement.IsRevitSpace())
            {
                switch (linkedItem.GaltenixItem)
                {
                    case Room _:
                        return defaultAttributeConfigurationProvider.GetCurrentSpaceAttributeConfiguration(currentCommandData);
                    case RoomTemplate _:
                        return defaultAttributeConfigurationProvider.GetCurrentSpaceStandardRoomAttributeConfiguration(currentCommandData);
                }
                
            }
            // Areas get a single configuration regardless of the linked Galtenix item.
            if(linkedItem.ExternalElement.IsRevitArea())
            {
                return defaultAttributeConfigurationProvider.GetCurrentAreaAttributeConfiguration(currentCommandData);
            }
            if (linkedItem.ExternalElement.IsRevitSystem())
            {
                // The cast relies on IsRevitSystem having identified a RevitSystem. The
                // configuration is then chosen by the system's discipline.
                var revitSystem = ((RevitSystem)linkedItem.ExternalElement);
                var systemConfigProvider = getSystemConfigProvider();
                return systemConfigProvider.GetApplicableTo(revitSystem.Discipline);
            }
            // Reached for any non-category element that is not a matched room or space, an area,
            // or a system. The message names the underlying Revit type.
            throw new NotSupportedException(
                $"Unable to understand type {linkedItem.ExternalElement.GetUnderlayingRevitType()}");
        }
        
        private IAttributeConfigurationExtended GetAttributeConfigForCategoryOwner(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            // The cast cannot fail here because the caller only takes this path after the
            // IHaveCategory check.
            var categoryOwner = (IHaveCategory)linkedItem.ExternalElement;
            switch (categoryOwner)
            {
                case RevitInstance _:
                    // Placed instances get a selector freshly created from the factory on each
                    // call.
                    return occurrenceConfigSelector.Value.Create().GetAttributeConfigurationForSyncing(categoryOwner);
                default:
                    // Other category owners retrieve the multi-config state with Maybe.Nothing, so
                    // no single sync selection is supplied, and the merged configuration for the
                    // owner comes from that state.
                    var state = multiConfigStateProvider.Value.Retrieve(getExternalArticleAttributeManager(),
                        Infrastructure.Syntax.Maybe<SingleSyncAttributeConfigurationSelection>.Nothing);
                    return state.GetMergedConfig(categoryOwner);
            }
        }

    }
}
