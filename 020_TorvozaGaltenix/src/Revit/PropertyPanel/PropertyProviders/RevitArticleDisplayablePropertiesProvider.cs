/*
 * Revit-side property provider for articles linked to Revit element types. Edits to the Revit side
 * are not written at once: SetExternalItemValue only queues the base write. Save then creates the
 * type shared parameters, replays the queue, runs the base save and syncs the article with the
 * element. When the user may write, Save can also persist the article. The queue is the only state
 * these two methods share, and it is drained only once Save has confirmed the external item is a
 * Revit item.
 */
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Model;
using Desktop.Articles.PropertyPane;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Managers;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Collections.Concurrent;
using System.Linq;
using Integration.Desktop;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel.PropertyProviders
{
    internal class RevitArticleDisplayablePropertiesProvider : LinkedArticleDisplayablePropertiesProvider
    {
        /// <summary>
        /// Pending writes to the Revit element, each a deferred call to the base
        /// SetExternalItemValue. Filled by SetExternalItemValue and drained only in Save.
        /// </summary>
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();
        private readonly ILinkedItemAttributeConfigurationProvider configProvider;
        private readonly IDbItemPersister<Article> persister;

        public RevitArticleDisplayablePropertiesProvider(
            Mediator scope,
            IIconHelper iconHelper,
            IItemPropertyMapper<Article> articlePropertyMapper,
            IDbItemMapperBuilder<Article> itemBuilder,
            IArticlePropertyMapperSettings articlePropertyMapperSettings,
            IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager,
            IUserPermission userPermission,
            IItemCache itemCache,
            ILegacyDialog legacyDialog,
            SaveDefaultProduct defaultProduct,
            SetSubAsProperty setSubAsProperty,
            ICommandFactory commandFactory,
            ILinkedItemAttributeConfigurationProvider configProvider,
            ILinkInstanceCommand linkInstanceListener,
            ISyncDirectionIconFactory syncDirectionIconFactory,
            IDbItemPersister<Article> persister) : base(scope, iconHelper, articlePropertyMapper, itemBuilder, articlePropertyMapperSettings, articleLevelInheritedPropertiesManager, userPermission, itemCache, legacyDialog, defaultProduct, setSubAsProperty, commandFactory, configProvider, syncDirectionIconFactory, linkInstanceListener)
        {
            this.configProvider = configProvider;
            this.persister = persister;
        }

        public override string SubTitle => ExternalItem is RevitElementType elementType ? elementType.Label : string.Empty;

        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // Returns true before anything is written, so callers cannot learn here whether the
            // write itself succeeds.
            externalItemUpdates.Enqueue(() => base.SetExternalItemValue(value, configurationElement));
            return true;
        }

        public override bool Save()
        {
            if (!(ExternalItem is IRevitExternalItem revitExternalItem))
            {
                return false;
            }

            // Runs before the queued writes are replayed, so the type parameters described by the
            // configuration exist when values are set on them.
            Config.CreateTypeSharedParameters(revitExternalItem.Element.Category, revitExternalItem.Element.Document);

            // Loops until the queue is empty; a failed TryDequeue just retries, so every queued
            // write runs before the base save.
            while (!externalItemUpdates.IsEmpty)
            {
                if (externalItemUpdates.TryDequeue(out var func))
                {
                    func();
                }
            }

            if (!base.Save())
            {
                return false;
            }
            var manager = new RevitElementTypeSyncManager(configProvider.GetAttributeConfigurationForItem(LinkedItem));
            // Write permission is passed as the sync flag, and the same check below decides
            // whether the article is also persisted.
            var hasSyncedItem = manager.SyncItemData(Item, ExternalItem, Item.UserPermission.HasWritePermission());
            if (Item.UserPermission.HasWritePermission())
            {
                if (!Config.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ExternalItemToItem))
                {
                    // Force articles NumberCount to be saved in Galtenix, because they may not have been modified in
                    // Galtenix otherwise. Write permission is minimum permission level for updating NumberCount.
                    hasSyncedItem = hasSyncedItem && persister.Save(Item);
                }
            }
            // The persist step short-circuits, so the persister is called only after a successful
            // sync. Example: with write permission, no ExternalItemToItem elements, sync true and
            // persist false, Save returns false. Without write permission, the sync result is
            // returned as is.
            return hasSyncedItem;
        }
    }
}
