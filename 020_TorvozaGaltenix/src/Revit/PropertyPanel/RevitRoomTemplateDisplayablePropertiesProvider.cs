/*
 * This is the room-template counterpart of the room-level provider. SetExternalItemValue queues
 * writes meant for the linked Revit element, and Save applies them after creating the instance
 * shared parameters for the element's category and document. Save then syncs the template with the
 * Revit element and persists the database item when the user has room write permission and no
 * configured element has direction ToExternalApplication. There is no rename confirmation here, so
 * a successful type check is followed directly by applying the queued writes.
 */
using System;

using AddIns.Frontend.WPF.DisplayablePropertyProviders;

using Domain;

using Frontend.WPF.Icons;

using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;

using ContextMenuItemViewModel = Frontend.Controls.WPF.ContextMenu.ContextMenuItemViewModel;
using System.Collections.Concurrent;
using System.Linq;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    class RevitRoomTemplateDisplayablePropertiesProvider : LinkedRoomTemplateDisplayablePropertiesProvider
    {
        private readonly IUserPermission userPermission;
        private readonly ISyncDataManager<RoomTemplate> syncer;
        private readonly IDbItemPersister<RoomTemplate> persister;

        /// <summary>
        /// Drained only in Save; each entry wraps one deferred base SetExternalItemValue call.
        /// </summary>
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();

        public RevitRoomTemplateDisplayablePropertiesProvider(IIconHelper iconHelper, IItemPropertyMapper<RoomTemplate> roomPropertyMapper, IDbItemMapperBuilder<RoomTemplate> itemBuilder,
            IRoomTemplatePropertyMapperSettings roomPropertyMapperSettings, IUserPermission userPermission, Desktop.Common.ILegacyDialog legacyDialog, IItemCache itemCache,
            RevitSpatialElementSyncManager<RoomTemplate> syncer, ILinkedItemAttributeConfigurationProvider configProvider, ISyncDirectionIconFactory syncDirectionIconFactory, IDbItemPersister<RoomTemplate> persister) 
            : base(iconHelper, roomPropertyMapper, itemBuilder, roomPropertyMapperSettings, userPermission, legacyDialog, itemCache, syncDirectionIconFactory, configProvider)
        {
            this.userPermission = userPermission;
            this.syncer = syncer;
            this.persister = persister;
        }

        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // Returns true without validation because the base call is deferred. The base call's
            // own result is discarded when Save later invokes it.
            this.externalItemUpdates.Enqueue(() => base.SetExternalItemValue(value, configurationElement));
            return true;
        }

        public override bool Save()
        {
            // Only a RevitSpatialElement provides the category and document needed next. For any
            // other external item, false is returned and the queued writes remain.
            if(!(this.ExternalItem is RevitSpatialElement target)) return false;
            this.Config.CreateInstanceSharedParameters(target.RevitElement.Category, target.RevitElement.Document);
            while(!this.externalItemUpdates.IsEmpty) if (this.externalItemUpdates.TryDequeue(out var action)) action.Invoke();
            // The sync starts only after every queued write has been invoked, with room write
            // permission as its permission flag.
            bool success = syncer.SyncItemData(this.Item, this.ExternalItem, this.userPermission.RoomRights.HasWritePermission(), false, false);
            // Persisting needs write permission and no element with direction GaltenixToRevit. The
            // && skips the save when syncing failed.
            if(this.userPermission.RoomRights.HasWritePermission())
                if(!this.Config.Elements.Any(x=>x.Direction == AttributeConfigurationElementDirection.ToExternalApplication))
                    success = success && this.persister.Save(this.Item);
            return success;
        }
    }
}
