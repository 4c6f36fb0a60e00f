/*
 * Resolves the attribute configuration for a linked item from the runtime type of its
 * Galtenix-side item. The current room, occurrence or article configuration is fetched from the
 * matching provider once and then served from a named cache. ClearCachedDefaultConfigIfSet drops
 * the cached entry for one entity type, so the next lookup asks the provider again. It then
 * publishes a refresh event for the content pane.
 */
using System;
using AddIns.Frontend.WPF.Panel;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Caching;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure.ORM;

namespace Torvoza.Galtenix.ArchiCAD.Linking
{
    public class AcLinkedItemAttributeConfigurationProvider : ILinkedItemAttributeConfigurationProvider
    {
        private const string CurrentRoomConfig = "currentRoomConfig";
        private const string CurrentArticleConfig = "currentArticleConfig";
        private const string CurrentOccurrenceConfig = "currentOccurrenceConfig";

        private readonly IRoomConfigProvider roomConfigProvider;
        private readonly IInstanceConfigProvider instanceConfigProvider;
        private readonly IArticleConfigProvider articleConfigProvider;
        private readonly IMessenger messenger;

        /// <summary>
        /// Holds one configuration per key constant, and an entry stays until
        /// ClearCachedDefaultConfigIfSet removes it.
        /// </summary>
        private readonly NamedCache<string, IAttributeConfiguration> currentConfigCache;


        public AcLinkedItemAttributeConfigurationProvider(IRoomConfigProvider roomConfigProvider,
            IInstanceConfigProvider instanceConfigProvider,
            IArticleConfigProvider articleConfigProvider,
            IMessenger messenger)
        {
            this.roomConfigProvider = roomConfigProvider;
            this.instanceConfigProvider = instanceConfigProvider;
            this.articleConfigProvider = articleConfigProvider;
            this.messenger = messenger;
            currentConfigCache = new NamedCache<string, IAttributeConfiguration>();
        }

        public IAttributeConfiguration GetAttributeConfigurationForItem(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            IParametricItem galtenixItem = linkedItem.GaltenixItem;

            // The checks run in the order room, occurrence, article, and an item matching none of
            // them falls through to the exception. For example, the first Room lookup calls
            // roomConfigProvider.GetCurrentConfig, and later Room lookups return the cached value
            // without calling it again.
            if (galtenixItem is Room)
            {
                return currentConfigCache.GetOrAdd(CurrentRoomConfig, o => roomConfigProvider.GetCurrentConfig());
            }

            if (galtenixItem is Occurrence)
            {
                return currentConfigCache.GetOrAdd(CurrentOccurrenceConfig, o => instanceConfigProvider.GetCurrentConfig());
            }

            if (galtenixItem is Article)
            {
                return currentConfigCache.GetOrAdd(CurrentArticleConfig, o => articleConfigProvider.GetCurrentConfig());
            }

            throw new ArgumentException();
        }

        public void ClearCachedDefaultConfigIfSet(Type entityType)
        {
            if (entityType == typeof(Room))
            {
                currentConfigCache.TryRemove(CurrentRoomConfig);
            }
            if (entityType == typeof(Article))
            {
                currentConfigCache.TryRemove(CurrentArticleConfig);
            }
            if (entityType == typeof(Occurrence))
            {
                currentConfigCache.TryRemove(CurrentOccurrenceConfig);
            }
            // The refresh event is published on every call, even when entityType matched none of
            // the three types and nothing was removed.
            messenger.Publish(new ForceRefreshContentPaneEvent());
        }
    }
}
