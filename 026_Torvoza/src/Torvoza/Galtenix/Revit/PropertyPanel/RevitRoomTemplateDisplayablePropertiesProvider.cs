/*
 * Shows a RoomTemplate linked to a Revit spatial element and writes edits back on Save.
 * SetExternalItemValue queues each change. Save creates the instance shared parameters, replays
 * the queue, and re-syncs template and element. With room write rights and no attribute directed
 * toward Galtenix, it persists the template through the persister. Save does not call base.Save.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Ninject;
using Desktop.Common;
using Desktop.Rooms;
using Domain;
using Domain.Services;
using Domain.Services.Rooms;
using Frontend.WPF.Icons;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    internal class RevitRoomTemplateDisplayablePropertiesProvider : LinkedRoomTemplateDisplayablePropertiesProvider
    {
        private readonly IUserPermission userPermission;
        private readonly ISyncDataManager<RoomTemplate> syncer;
        private readonly IDbItemPersister<RoomTemplate> persister;

        /// <summary>
        /// Deferred element writes wait here in FIFO order until Save drains them.
        /// </summary>
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();

        public RevitRoomTemplateDisplayablePropertiesProvider(IIconHelper iconHelper, IItemPropertyMapper<RoomTemplate> roomPropertyMapper, IDbItemBuilder<RoomTemplate> itemBuilder, IRoomTemplateDisplayablePropertyMapperSettings roomPropertyMapperSettings, IUserPermission userPermission, ILegacyDialog legacyDialog, IItemCache itemCache, RevitSpatialElementSyncManager<RoomTemplate> syncer, ILinkedItemAttributeConfigurationProvider configProvider, ISyncDirectionIconFactory syncDirectionIconFactory, IDbItemPersister<RoomTemplate> persister) : base(iconHelper, roomPropertyMapper, itemBuilder, roomPropertyMapperSettings, userPermission, legacyDialog, itemCache, syncDirectionIconFactory, configProvider)
        {
            this.userPermission = userPermission;
            this.syncer = syncer;
            this.persister = persister;
        }

        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // Only queues the base call. The true result does not reflect whether the later write
            // succeeds.
            this.externalItemUpdates.Enqueue(() => base.SetExternalItemValue(value, configurationElement));
            return true;
        }

        public override bool Save()
        {
            // Returning false here leaves the queued writes for the next Save.
            if (!(this.ExternalItem is RevitSpatialElement rse))
                return false;

            // Create all neccesary instance shared parameters
            this.Config.CreateInstanceSharedParameters(rse.RevitElement.Category, rse.RevitElement.Document);

            // Apply external item changes
            while (!this.externalItemUpdates.IsEmpty)
            {
                // Runs the queued writes oldest first. A failed TryDequeue only repeats the
                // IsEmpty check.
                if (this.externalItemUpdates.TryDequeue(out var update))
                    update();
            }

            // Re-sync item data
            var ok = this.syncer.SyncItemData(Item, ExternalItem, this.userPermission.RoomRights.HasWritePermission(), false, false);

            // Room write rights, not template rights, control this step. Because &&
            // short-circuits, the persister runs only after a successful sync, and only when no
            // element has direction ToGaltenix.
            if (this.userPermission.RoomRights.HasWritePermission())
            {
                // Is there a configuration elements to sync back?
                if (!this.Config.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ToGaltenix))
                {
                    // If not apply the negative changes
                    ok = ok && this.persister.Save(Item);
                }
            }
            return ok;
        }
    }
}
